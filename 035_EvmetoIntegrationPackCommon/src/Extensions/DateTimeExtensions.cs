using System;
using System.Globalization;
using Evmeto.IntegrationPack.Common.Data;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    /// <summary>
    /// Extensions for use with <see cref="DateTime"/> instances.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts the date to an Orchestrator representation of the date and time in the format of: yyyy-MM-ddTHH:mm:ss
        /// </summary>
        public static string ToOrchestratorString(this DateTime value)
        {
            // The format has no time zone marker, so the kind of value is not preserved.
            return value.ToString(Defaults.OrchestratorDateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the date to the unix timestamp representation.
        /// </summary>
        public static long ToUnixTime(this DateTime source)
        {
            // Fractional seconds are truncated toward zero. Unspecified-kind values are treated as
            // local time by ToUniversalTime.
            return (long)(source.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Converts the date to the Julian day number.
        /// </summary>
        public static long ToJulianDate(this DateTime source)
        {
            // The OLE Automation date is a day count offset from the Julian day number.
            return (long)source.ToOADate() + Defaults.MinJulianDate;
        }
    }
}
