using System;
using System.Globalization;

namespace Evmeto.Common.Integration.Helpers
{
    /// <summary>
    /// Orchestrator date time helper methods.
    /// </summary>
    public static class DateTimeHelper
    {
        /// <summary>
        /// Parse Orchestrator date time string.
        /// </summary>
        /// <param name="value">Orchestrator date time string value.</param>
        /// <returns>Date-time.</returns>
        public static DateTime ParseOrchestratorDateTimeString(string value)
        {
            // Only the exact form is accepted, for example "2020-01-31T13:05:00". A fractional
            // second, an offset or a trailing "Z" makes it throw FormatException. The Kind of the
            // result is Unspecified.
            return DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
