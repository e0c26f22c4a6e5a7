using System;
using System.Globalization;
using Evmeto.IntegrationPack.BMC.Remedy.Data;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Adds extension methods for the <see cref="DateTime"/> class
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Formats a <see cref="DateTime"/> for use with Orchestrator, which uses an ISO8601
        /// format without a UTC 'Z' at the end
        /// </summary>
        /// <param name="value">The date to format</param>
        /// <returns>A date, formatted as yyyy-MM-ddTHH:mm:ss</returns>
        public static string ToOrchestratorString(this DateTime value)
        {
            // The invariant culture keeps the separators fixed regardless of the host locale; the
            // kind of the value is ignored, so no offset or 'Z' is written.
            return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the date to a UNIX time stamp
        /// </summary>
        /// <param name="source">The source date</param>
        public static long ToUnixTime(this DateTime source)
        {
            // Unspecified and local kinds are treated as local time before conversion; fractional
            // seconds are truncated toward zero, so one second before the epoch gives 0.
            return (long)(source.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Converts the date to a Julian date
        /// </summary>
        /// <param name="source">The source date</param>
        public static long ToJulianDate(this DateTime source)
        {
            // OLE date 0 is 30 Dec 1899, so the offset gives Julian day numbers; for example, 1
            // Jan 2000 is OA 36526 and becomes 2451545. The time of day is dropped.
            return (long)source.ToOADate() + Defaults.MinJulianDate;
        }
    }
}
