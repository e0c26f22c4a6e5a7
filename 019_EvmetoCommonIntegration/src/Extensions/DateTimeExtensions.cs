using System;
using System.Globalization;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for DateTime.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Convert a date to a string supported by Orchestrator.
        /// </summary>
        /// <param name="value">Value to convert to a string.</param>
        /// <returns>Date-time value as a string.</returns>
        public static string ToOrchestratorString(this DateTime value)
        {
            // This uses the same pattern as ParseOrchestratorDateTimeString, so a value
            // round-trips, apart from milliseconds, which are dropped.
            return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
