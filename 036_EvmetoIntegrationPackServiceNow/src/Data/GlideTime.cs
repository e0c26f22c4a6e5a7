using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    /// <summary>
    /// A ServiceNow time of day (glide_time), the time-of-day twin of GlideDuration. ServiceNow keeps it in UTC on
    /// its epoch date ("1970-01-01 10:30:00"); Orchestrator shows and takes it in local time ("11:30:00").
    /// </summary>
    public class GlideTime
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly string[] TimeFormats = { @"hh\:mm\:ss", @"hh\:mm" };
        private readonly DateTime _utc;

        private GlideTime(DateTime utc)
        {
            _utc = utc;
        }

        /// <summary>Reads "yyyy-MM-dd HH:mm:ss" or "HH:mm:ss" as UTC.</summary>
        public static bool TryParseFromServiceNow(string value, out GlideTime time)
        {
            time = null;
            if (DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var dateTime))
            {
                time = new GlideTime(Epoch + dateTime.TimeOfDay);
            }
            else if (TimeSpan.TryParseExact(value, TimeFormats, CultureInfo.InvariantCulture, out var timeOfDay))
            {
                time = new GlideTime(Epoch + timeOfDay);
            }

            return time != null;
        }

        /// <summary>Reads a local time of day ("HH:mm:ss") or the time of a local date and time.</summary>
        public static bool TryParseOrchestrator(string value, out GlideTime time)
        {
            time = null;
            if (!TimeSpan.TryParseExact(value, TimeFormats, CultureInfo.InvariantCulture, out var local))
            {
                if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                {
                    return false;
                }

                local = dateTime.TimeOfDay;
            }

            var utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).Add(local).ToUniversalTime();
            time = new GlideTime(Epoch + utc.TimeOfDay);
            return true;
        }

        public TimeSpan ToLocal() => _utc.ToLocalTime().TimeOfDay;

        /// <summary>The UTC time on the epoch date, as ServiceNow takes it: "1970-01-01 10:30:00".</summary>
        public string ToUniversal() => _utc.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        public static explicit operator TimeSpan(GlideTime time) => time._utc.TimeOfDay;

        public override string ToString() => _utc.TimeOfDay.ToString();
    }
}
