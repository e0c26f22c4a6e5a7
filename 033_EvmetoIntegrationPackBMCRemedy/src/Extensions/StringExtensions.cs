/*
 * String helpers used across the code: invariant-culture formatting for messages, trimming of %
 * wildcard characters, and a numeric check.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    using System;
    using System.Globalization;

    public static class StringExtensions
    {
        public static string FormatWith(this string source, params object[] arguments)
        {
            if (source == null) { throw new ArgumentNullException("source"); }
            // InvariantCulture keeps numbers and dates in messages the same whatever the machine's
            // regional settings.
            return string.Format(CultureInfo.InvariantCulture, source, arguments);
        }

        public static string TrimWildcards(this string source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }
            // Strips every % at either end but none inside, e.g. "%%abc%d%" becomes "abc%d".
            return source.Trim("%".ToCharArray());
        }

        public static string TrimLeadingWildcards(this string source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }
            return source.TrimStart("%".ToCharArray());
        }

        public static string TrimTrailingWildcards(this string source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }
            return source.TrimEnd("%".ToCharArray());
        }

        public static bool IsNumber(this string source)
        {
            if (source == null) { throw new ArgumentNullException("source"); }

            double number;
            // Accepts whatever double.TryParse takes under the current culture, including forms
            // such as "1e3" or " 42 ".
            return double.TryParse(source, out number);
        }
    }
}
