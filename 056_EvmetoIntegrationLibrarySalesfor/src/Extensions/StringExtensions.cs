/*
 * Adds two string helpers: a null-or-empty test, and a formatter that fills placeholders using the
 * invariant culture and rejects a null format string.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.Salesforce.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static string FormatWith(this string str, params object[] arguments)
        {
            if (str == null)
            {
                throw new ArgumentNullException("str");
            }

            return string.Format(CultureInfo.InvariantCulture, str, arguments);
        }
    }
}
