/*
 * Converts Remedy numeric timestamps to DateTime values, either as an offset day count or as Unix
 * epoch seconds.
 */
using System;
using Evmeto.IntegrationPack.BMC.Remedy.Data;

namespace Evmeto.IntegrationPack.BMC.Remedy.Domain
{
    public static class DateTimeUtils
    {
        public static DateTime FromJulianDate(long value)
        {
            // The day count is shifted by Defaults.MinJulianDate and then read as an OLE
            // Automation date.
            return DateTime.FromOADate(value - Defaults.MinJulianDate);
        }

        public static DateTime FromUnixTime(long value)
        {
            var result = new DateTime(1970, 1, 1, 0, 0, 0);
            result = result.Add(TimeSpan.FromSeconds(value));
            // The epoch value has an unspecified Kind, which ToLocalTime treats as UTC before
            // converting it to local time.
            return result.ToLocalTime();
        }
    }
}
