/*
 * String helpers for Helix query text: escaping for regex and for Remedy wildcards, and tests for
 * keywords, required-field markers and enum headers.
 */
using System;
using System.Text.RegularExpressions;
using EnsureThat;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public static class StringExtensions
    {
        public static string EscapeRegexSpecialCharacters(this string source)
        {
            return Regex.Escape(Ensure.String.IsNotNull(source));
        }

        public static string EscapeRemedyWildcards(this string value)
        {
            // [ goes first so the brackets added for % and _ are not escaped again: 50%_a[b
            // becomes 50[%][_]a[[]b.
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
            // Check for noted enums, e.g. $-7$
            // or $keyword$
            return Regex.IsMatch(value, @"^\$\-\d+\$$")
                || Regex.IsMatch(value, @"^\$\w+\$$");
        }

        public static bool ContainsRequiredFlag(this string source)
        {
            return Ensure.String.IsNotNull(source, nameof(source))
                .EndsWith("*");
        }

        public static bool IsEnumHeader(this string source)
        {
            // Needs five leading dashes and four or five trailing ones, e.g. -----Status----.
            return Regex.IsMatch(Ensure.String.IsNotNull(source, nameof(source)), @"^-----.*?-----?$");
        }
    }
}
