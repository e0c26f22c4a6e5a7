namespace Evmeto.IntegrationPack.Azure.DevOps.Extensions
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Extension methods for <see cref="string"/>.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Deterines whether the string is blank.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <returns>A value indicating whether the string is empty.</returns>
        public static bool IsNullOrEmpty(this string source)
        {
            // string.IsNullOrEmpty already covers null, so the extra check changes nothing;
            // whitespace-only strings still count as not empty.
            return source == null || string.IsNullOrEmpty(source);
        }

        /// <summary>
        /// Parses the Orchestrator UTC date/time (<i>yyyy-MM-ddTHH:mm:ss</i>).
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <returns>The parsed date.</returns>
        public static DateTime ParseOrchestratorNowDateTime(this string source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Only the exact format "yyyy-MM-ddTHH:mm:ss" is accepted, for example
            // "2024-03-05T14:07:09"; fractional seconds or an offset make ParseExact throw
            // FormatException.
            return DateTime.ParseExact(source, Constants.Defaults.OrchestratorDateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses composite formatting to build a string. 
        /// </summary>
        /// <param name="source">The composite format string.</param>
        /// <param name="arguments">An object array that contains zero or more objects to format.</param>
        /// <returns>A copy of <i>source</i> in which the format specifications are replaced by the string representations of objects in <i>arguments</i>.</returns>
        public static string FormatWith(this string source, params object[] arguments)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Invariant culture keeps numbers and dates in the output independent of the machine's
            // regional settings.
            return string.Format(CultureInfo.InvariantCulture, source, arguments);
        }
    }
}
