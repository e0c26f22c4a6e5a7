using System;
using System.Globalization;
using System.Linq;
using System.Security;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for use with string instances.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Indicates whether the specified string is empty or null.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        /// True if the value is null, or empty, False otherwise.
        /// </returns>
        public static bool IsNullOrEmpty(this string source)
        {
            // string.IsNullOrEmpty already covers null, so the first test is redundant but
            // harmless.
            return source == null || string.IsNullOrEmpty(source);
        }

        /// <summary>
        /// Indicates if the string value is empty.
        /// </summary>
        /// <param name="source">The source.</param>
        public static bool IsEmpty(this string source)
        {
            // A null string counts as not empty here, unlike IsNullOrEmpty.
            return source != null && source.Count() == 0;
        }

        /// <summary>
        /// Parses a comma-separated list of values and returns each item as a trimmed string value.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>A sequence of individual strings,</returns>
        public static System.Collections.Generic.IEnumerable<string> ParseCsv(this string source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Empty fields are dropped and quoted commas are not honoured. For example, "a,,b"
            // gives a and b, and "\"x,y\"" gives x and y.
            var values = source.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // Surrounding whitespace and quote characters are trimmed, and doubled inner quotes stay
            // as written.
            return values.Select(x => x.Trim().Trim("\"".ToCharArray()));
        }

        /// <summary>
        /// Formats the string using the invariant culture.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatWith(this string source, params object[] arguments)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // Braces in source must be escaped as {{ }} even when no arguments are passed.
            return string.Format(CultureInfo.InvariantCulture, source, arguments);
        }

        /// <summary>
        /// Determines whether the string is any of the specified values.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="values">The values.</param>
        /// <returns>True if the value is one of the specified values.</returns>
        public static bool IsAny(this string source, params string[] values)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            // The comparison is ordinal and case-sensitive. A null values array throws.
            return values.Contains(source);
        }

        /// <summary>
        /// Check if the string represents a numeric value.
        /// </summary>
        /// <param name="source">The source.</param>
        public static bool IsNumber(this string source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            double value;
            // This parses with the current culture, so "1,5" may or may not count depending on
            // host settings.
            return double.TryParse(source, out value);
        }

        /// <summary>
        /// Converts the string to a secure string representation.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The secure string representation.</returns>
        public static SecureString ToSecureString(this string source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            var result = new SecureString();
            // The result is neither read-only nor disposed, and ownership passes to the caller.
            foreach (var c in source.ToCharArray())
                result.AppendChar(c);

            return result;
        }
    }
}
