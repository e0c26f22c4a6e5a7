/*
 * String helpers: a null-or-empty test, and invariant-culture formatting that throws
 * ArgumentNullException for a null format.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions
{
    using System;
    using System.Globalization;

    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static string FormatWith(this string str, params object[] arguments)
        {
            if (str == null) throw new ArgumentNullException(nameof(str));

            // Invariant culture formats 1.5 with a dot whatever the machine's culture.
            return string.Format(CultureInfo.InvariantCulture, str, arguments);
        }
    }
}
