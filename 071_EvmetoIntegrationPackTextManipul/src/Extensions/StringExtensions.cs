/*
 * Helpers the text activities use to search, split, reverse and cut strings. Find maps the Options
 * search strings to IndexOf, StartsWith or EndsWith, and the extract and remove helpers wrap
 * Substring and Remove with no checks of their own, so bad positions or lengths surface as
 * ArgumentOutOfRangeException from the framework.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class StringExtensions
    {
        public static bool Contains(this string source, string value, StringComparison options)
        {
            // IndexOf gives -1 when absent and 0 for an empty value, so an empty value counts as
            // contained.
            return 0 <= source.IndexOf(value, options);
        }

        public static string Reverse(this string source)
        {
            var chars = source.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        public static IEnumerable<string> SplitLines(this string source, StringSplitOptions options)
        {
            // "\r\n" is tried first so a Windows line break splits once: "a\r\nb" gives a and b,
            // not a, an empty line and b.
            var result = Regex.Split(source, "\r\n|\r|\n");
            // Only RemoveEmptyEntries drops blank lines; any other option keeps them, e.g.
            // "a\n\nb" keeps the empty middle line.
            return options == StringSplitOptions.RemoveEmptyEntries
                ? result.WhereNotEmpty()
                : result;
        }

        /// <summary>
        /// Finds value as a Find Text "Search" option says and gives its index, or -1 when not
        /// found; "Starting at" searches from startIndex, which must fall on a character.
        /// </summary>
        public static int Find(this string source, string value, string search, int startIndex, StringComparison comparison)
        {
            switch (search)
            {
                case Options.SearchAnywhere:
                    return source.IndexOf(value, comparison);
                case Options.SearchFromStart:
                    return source.StartsWith(value, comparison) ? 0 : -1;
                case Options.SearchFromEnd:
                    // e.g. "report.txt" ending with ".txt" returns 10 - 4 = 6, where the suffix
                    // begins.
                    return source.EndsWith(value, comparison) ? source.Length - value.Length : -1;
                case Options.SearchStartingAt:
                    // This check turns a bad start into InvalidActivityException instead of
                    // IndexOf's ArgumentOutOfRangeException.
                    if (startIndex < 0 || source.Length <= startIndex)
                    {
                        throw ExceptionFactory.InputOutOfRangeException(Names.StartingAt);
                    }
                    return source.IndexOf(value, startIndex, comparison);
                default:
                    // Any search text not matching one of the four constants, including null, is
                    // reported as a missing required input.
                    throw ExceptionFactory.MissingRequiredInputException(Names.SearchFrom);
            }
        }

        public static IEnumerable<string> WhereNotEmpty(this IEnumerable<string> source)
        {
            return source.Where(x => !string.IsNullOrEmpty(x));
        }

        public static string ExtractFromStart(this string value, int length)
        {
            return value.Substring(0, length);
        }

        public static string ExtractFromEnd(this string value, int length)
        {
            // e.g. "abcdef" with length 2 starts at 4 and gives "ef"; a length above the string
            // length makes the start negative and throws.
            var startingAt = value.Length - length;
            return value.Substring(startingAt, length);
        }

        /// <summary>
        /// A null length takes everything from startingAt to the end.
        /// </summary>
        public static string ExtractFromMiddle(this string value, int startingAt, int? length)
        {
            return length.HasValue
                ? value.Substring(startingAt, length.Value)
                : value.Substring(startingAt);
        }

        public static string RemoveFromStart(this string value, int length)
        {
            return value.Remove(0, length);
        }

        /// <summary>
        /// A null length removes everything from start to the end.
        /// </summary>
        public static string RemoveFromMiddle(this string value, int start, int? length)
        {
            return !length.HasValue
                ? value.Remove(start)
                : value.Remove(start, length.Value);
        }

        public static string RemoveFromEnd(this string value, int length)
        {
            // e.g. "abcdef" with length 2 removes from index 4 and leaves "abcd".
            return value.Remove(value.Length - length, length);
        }
    }
}
