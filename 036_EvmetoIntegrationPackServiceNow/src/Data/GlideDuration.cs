/*
 * Wraps a TimeSpan for ServiceNow duration values. TryParse accepts either date-time text, read as
 * an offset from 1970-01-01, or plain time-span text. The DateTime conversion maps back to that
 * same date form. ToServiceNowFormat writes hh:mm:ss text and adds a day count only when there are
 * whole days.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class GlideDuration
    {
        /// <summary>
        /// The zero point of the date-time form; for example, "1970-01-02 03:00:00" parses to 1 day
        /// 3 hours.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        private TimeSpan _timeSpan;

        public GlideDuration(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public GlideDuration() : this(new TimeSpan(0,0,0,0))
        {
        }

        public string ToServiceNowFormat()
        {
            // For example, 1 h 2 min 3 s gives "01:02:03", and 2 days 4 h gives "2 04:00:00".
            return _timeSpan.ToString(_timeSpan.Days == 0 ? @"hh\:mm\:ss" : @"d\ hh\:mm\:ss");
        }

        public string ToLocalFormat()
        {
            return _timeSpan.ToString();
        }

        public static explicit operator TimeSpan(GlideDuration duration)
        {
            return duration._timeSpan;
        }

        /// <summary>
        /// This is the inverse of the first TryParse branch; for example, 1 day 3 hours converts to
        /// 1970-01-02 03:00:00.
        /// </summary>
        public static explicit operator DateTime(GlideDuration duration)
        {
            return Epoch + duration._timeSpan;
        }

        public override string ToString()
        {
            return _timeSpan.ToString();
        }

        public static bool TryParse(string value, out GlideDuration duration)
        {
            DateTime dateTimeDuration;
            // Reading the text as UTC and adjusting to UTC keeps the machine's time zone out of
            // the subtraction from Epoch.
            if (DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out dateTimeDuration))
            {
                duration = new GlideDuration(dateTimeDuration - Epoch);
                return true;
            }

            TimeSpan timeSpan;
            // Standard TimeSpan parsing runs first; the string extension is tried only if that
            // fails.
            if (TimeSpan.TryParse(value, out timeSpan) || value.TryParseTimeSpan(out timeSpan))
            {
                duration = new GlideDuration(timeSpan);
                return true;
            }

            duration = null;
            return false;
        }
    }
}
