using System;
using Evmeto.IntegrationPack.Common.Data;

namespace Evmeto.IntegrationPack.Common.Utils
{
    /// <summary>
    /// Utilities related to converting DateTime values.
    /// </summary>
    public static class DateTimeUtils
    {
        /// <summary>
        /// Converts a Julian date to a DateTime value.
        /// </summary>
        public static DateTime FromJulianDate(long value)
        {
            // Orchestrator uses the julian date format that does not match standard VB/VBA
            return DateTime.FromOADate(value - Defaults.MinJulianDate);
        }

        /// <summary>
        /// Converts a unix timestamp to a DateTime value.
        /// </summary>
        public static DateTime FromUnixTime(long value)
        {
            // The epoch has unspecified kind, so ToLocalTime treats it as UTC. For example, 0
            // gives 1970-01-01 00:00 UTC in local time.
            return (new DateTime(1970, 1, 1, 0, 0, 0)).Add(TimeSpan.FromSeconds(value)).ToLocalTime();
        }
    }
}
