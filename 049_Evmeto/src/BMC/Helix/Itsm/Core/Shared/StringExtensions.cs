/*
 * String helpers for query text: regex and wildcard escaping, keyword, flag and header tests, and
 * suffix handling.
 */
using System;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public static class StringExtensions
    {
        public static string EscapeRegexSpecialCharacters(this string source)
        {
            return Regex.Escape(Ensure.String.IsNotNull(source));
        }

        public static string EscapeRemedyWildcards(this string value)
        {
            // Brackets make the wildcard characters literal; "[" is replaced first so the brackets
            // added afterwards are not escaped again: "a_b%" becomes "a[_]b[%]".
            return value
                .Replace("[", "[[]")
                .Replace("%", "[%]")
                .Replace("_", "[_]");
        }

        public static bool IsHelixNullKeyword(this string value)
        {
            // Exact, case-sensitive match; null gives false.
            return value?.Equals("$NULL$", StringComparison.Ordinal) ?? false;
        }

        public static bool IsRemedyKeyword(this string value)
        {
            // "$-5$" matches the first pattern and "$USER$" the second; both patterns must match
            // the whole string.
            return Regex.IsMatch(value, @"^\$\-\d+\$$") // Keywords
                   || Regex.IsMatch(value, @"^\$\w+\$$"); // Environment variables
        }

        public static bool ContainsRequiredFlag(this string source)
        {
            // A trailing asterisk marks the text as required: "Status*" gives true.
            return Ensure.String.IsNotNull(source, nameof(source)).EndsWith("*");
        }

        public static bool IsEnumHeader(this string source)
        {
            // Matches text starting with five dashes and ending with four or five:
            // "-----Open-----" gives true.
            return Regex.IsMatch(
                Ensure.String.IsNotNull(source, nameof(source)),
                "^-----.*?-----?$");
        }

        /// <summary>
        /// Adds a trailing character to the end of the string if it doesn't yet end with it.
        /// </summary>
        public static string EnsureEndsWith(this string value, string suffix)
        {
            // Null and empty both return empty, without the suffix.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return value.EndsWith(suffix) ? value : value.Insert(value.Length, suffix);
        }
    }
}
