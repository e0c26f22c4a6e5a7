/*
 * Wraps a TimeSpan to convert ServiceNow duration values. A duration can be written in
 * ServiceNow's day-and-clock text form or shown in .NET's default form. It can be converted to and
 * from TimeSpan, or to a DateTime counted from 1970-01-01. TryParse accepts either a date-time
 * string measured from that epoch or a plain time span string.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationLibrary.ServiceNow.Data
{
    public class GlideDuration
    {
        private TimeSpan _timeSpan;
        /// <summary>
        /// The zero point for durations stored as date-times; TryParse subtracts it and the
        /// DateTime conversion adds it back.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        public GlideDuration(TimeSpan timeSpan)
        {
            _timeSpan = timeSpan;
        }

        public GlideDuration() : this(new TimeSpan())
        { }

        /// <summary>
        /// Omits the day part when it is zero. For example, 1h30m gives "01:30:00", and 2 days
        /// 1h30m gives "2 01:30:00". The hh specifier holds only the hours within a day, 0 to 23.
        /// </summary>
        public string ToServiceNowFormat()
        {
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
        /// For example, a 1h30m duration becomes 1970-01-01 01:30:00.
        /// </summary>
        public static explicit operator DateTime(GlideDuration duration)
        {
            return Epoch + duration._timeSpan;
        }

        public static explicit operator GlideDuration(TimeSpan timeSpan)
        {
            return new GlideDuration(timeSpan);
        }

        public override string ToString()
        {
            return _timeSpan.ToString();
        }

        /// <summary>
        /// The date-time form is tried first: "1970-01-02 01:00:00" yields 1 day 1 hour.
        /// AssumeUniversal with AdjustToUniversal keeps the parsed value free of any local offset.
        /// Next comes TimeSpan.TryParse, then the TryParseTimeSpan string extension. When all fail,
        /// duration is null and the result is false.
        /// </summary>
        public static bool TryParse(string value, out GlideDuration duration)
        {
            DateTime dt;
            if (DateTime.TryParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out dt))
            {
                duration = new GlideDuration(dt - Epoch);
                return true;
            }

            TimeSpan ts;

            if (TimeSpan.TryParse(value, out ts) || value.TryParseTimeSpan(out ts))
            {
                duration = new GlideDuration(ts);
                return true;
            }

            duration = null;
            return false;
        }
    }
}
