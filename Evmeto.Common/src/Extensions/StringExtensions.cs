using System;
using System.Globalization;

namespace Evmeto.Common.Extensions
{
    /// <summary>
    /// Extensions for use with string instances.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Indicates whether the string is null or empty; callable on a null reference.
        /// </summary>
        public static bool IsNullOrEmpty(this string source)
        {
            return string.IsNullOrEmpty(source);
        }

        /// <summary>
        /// Indicates whether the string is null, empty or only white-space; callable on a null reference.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string source)
        {
            return string.IsNullOrWhiteSpace(source);
        }

        /// <summary>
        /// Returns the fallback when the string is null, empty or only white-space, otherwise the string itself.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="fallback">The value to use in place of a blank source.</param>
        public static string IfNullOrWhiteSpace(this string source, string fallback)
        {
            return string.IsNullOrWhiteSpace(source) ? fallback : source;
        }

        /// <summary>
        /// Formats the string using the invariant culture.
        /// </summary>
        /// <param name="source">The composite format string.</param>
        /// <param name="arguments">The arguments.</param>
        /// <returns>The formatted string.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="source" /> is <see langword="null" />.</exception>
        public static string FormatWith(this string source, params object[] arguments)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Without arguments the text is returned as it is, so a message that was formatted
            // once already (or holds braces, such as JSON) is not formatted again.
            if (arguments == null || arguments.Length == 0)
                return source;

            return string.Format(CultureInfo.InvariantCulture, source, arguments);
        }
    }
}
