namespace Evmeto.IntegrationModule.Common.Extensions
{
	using System;

	public static class DateTimeExtensions
	{
		/// <summary>
		/// Added to the truncated OLE Automation day count to give a Julian day number, so OA day
		/// 1.0 maps to 2415020.
		/// </summary>
		public const int MinJulianDate = 2415019;

		public static double UtcOffset
		{
			// Reads the clock twice, so the result can differ from a whole hour offset by a few
			// ticks. It follows daylight saving, e.g. 2.0 under UTC+2.
			get { return DateTime.Now.Subtract(DateTime.UtcNow).TotalHours; }
		}

		/// <summary>
		/// Calculates the elapsed time between the datetime and now.
		/// </summary>
		public static TimeSpan Elapsed(this DateTime datetime)
		{
			// DateTime subtraction ignores Kind, so the argument should be a local time.
			return DateTime.Now - datetime;
		}

		/// <summary>
		/// Gets the number of days between two dates.
		/// </summary>
		public static int GetDays(this DateTime fromDate, DateTime toDate)
		{
			// Convert.ToInt32 rounds half to even, so 1.5 days gives 2 and 2.5 days also gives 2.
			// The result is negative when toDate is earlier.
			return Convert.ToInt32(toDate.Subtract(fromDate).TotalDays);
		}

		/// <summary>
		/// Returns whether or not the specified value falls between two other values.
		/// </summary>
		public static bool IsBetween(this DateTime source, DateTime startDate, DateTime endDate)
		{
			// Inclusive. Unlike the generic IsBetween, the bounds are not reordered, and Kind is
			// ignored.
			return source >= startDate && source <= endDate;
		}

		public static bool IsToday(this DateTime date)
		{
			return date.Date == DateTime.Today;
		}

		/// <summary>
		/// Sets the time part of a date.
		/// </summary>
		/// <remarks>
		/// The seconds are truncated, not rounded. Milliseconds are not supported.
		/// </remarks>
		public static DateTime SetTime(this DateTime date, int hours, int minutes, int seconds)
		{
			// The TimeSpan may exceed a day, so 25 hours lands at 01:00 on the following day.
			return SetTime(date, new TimeSpan(hours, minutes, seconds));
		}

		/// <summary>
		/// Sets the time part of a date.
		/// </summary>
		/// <remarks>
		/// The seconds are truncated, not rounded. Milliseconds are not supported.
		/// </remarks>
		public static DateTime SetTime(this DateTime date, TimeSpan time)
		{
			// Date keeps the Kind of the input.
			return date.Date.Add(time);
		}

		/// <summary>
		/// Converts a local DateTime into a UTC DateTimeOffset, assuming that all DateTimes 
		/// with unspecified Kind should be interpreted as being relative to the current system time zone
		/// </summary>
		/// <param name="localDateTime"></param>
		/// <returns>DateTimeOffset for the same date and time, but with an explicit UTC offset</returns>
		public static DateTimeOffset ToDateTimeOffset( this DateTime localDateTime )
		{
			return localDateTime.ToDateTimeOffset( null );
		}

        /// <summary>
        /// Converts a local DateTime into a UTC DateTimeOffset, allowing the caller specify the time zone 
        /// with which to interpret the DateTime
        /// </summary>
        /// <param name="localDateTime"></param>
        /// <param name="localTimeZone">Time zone relative to which the local date/time should be interpreted. If null, system time zone will be used</param>
        /// <returns>DateTimeOffset for the same date and time, but with an explicit UTC offset</returns>
        public static DateTimeOffset ToDateTimeOffset( this DateTime localDateTime, TimeZoneInfo localTimeZone )
        {
            localTimeZone = localTimeZone ?? TimeZoneInfo.Local;
            // The Kind is cleared so the ticks are read as wall-clock time in localTimeZone.
            // ConvertTimeToUtc rejects a Utc or Local Kind that disagrees with the zone.
            if( localDateTime.Kind != DateTimeKind.Unspecified )
            {
                localDateTime = new DateTime( localDateTime.Ticks, DateTimeKind.Unspecified );
            }
            // The result always has offset zero. A time that does not exist in the zone throws
            // ArgumentException.
            return ( DateTimeOffset ) TimeZoneInfo.ConvertTimeToUtc( localDateTime, localTimeZone );
        }

		/// <summary>
		/// Converts a DateTime into a Julian date
		/// </summary>
		/// <param name="source">The datetime to convert</param>
		/// <returns>The Julian date</returns>
		public static long ToJulianDate(this DateTime source)
		{
			// The cast truncates toward zero and drops the time of day, so OA 45000.75 gives
			// 2460019.
			return (long) source.ToOADate() + MinJulianDate;
		}

		/// <summary>
		/// Returns the datetime this date falls on midnight.
		/// </summary>
		public static DateTime ToNearestDay(this DateTime value)
		{
			// Noon rounds up, so 12:00 moves to the next midnight and 11:59 stays on the same day.
			// Kind is kept.
			var truncated = new DateTime(value.Year, value.Month, value.Day, 0, 0, 0, 0, value.Kind);

			if (value.Hour >= 12)
			{
				return truncated.AddDays(1);
			}

			return truncated;
		}

		/// <summary>
		/// Returns the datetime this date falls on the hour.
		/// </summary>
		public static DateTime ToNearestHour(this DateTime value)
		{
			var truncated = new DateTime(value.Year, value.Month, value.Day, value.Hour, 0, 0, 0, value.Kind);

			// 10:30 becomes 11:00, and 10:29:59 becomes 10:00.
			if (value.Minute >= 30)
			{
				return truncated.AddHours(1);
			}

			return truncated;
		}

		/// <summary>
		/// Returns the datetime this date falls on the minute.
		/// </summary>
		public static DateTime ToNearestMinute(this DateTime value)
		{
			var truncated = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0, 0, value.Kind);

			// 30 seconds rounds up to the next minute.
			if (value.Second >= 30)
			{
				return truncated.AddMinutes(1);
			}

			return truncated;
		}

		/// <summary>
		/// Returns the datetime this date falls on the second.
		/// </summary>
		public static DateTime ToNearestSecond(this DateTime value)
		{
			var truncated = new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, 0, value.Kind);

			// Only whole milliseconds are compared, so 499.9 ms rounds down.
			if (value.Millisecond >= 500)
			{
				return truncated.AddSeconds(1);
			}

			return truncated;
		}

		/// <summary>
		/// Converts a UTC DateTime to a Unix time.
		/// </summary>
		/// <param name="source">The datetime to convert to a Unix time.</param>
		/// <returns>Unix time.</returns>
		public static long ToUnixTime(this DateTime source)
		{
			// ToUniversalTime treats an Unspecified Kind as local. The cast truncates toward zero,
			// dropping fractional seconds.
			return (long) ((source.ToUniversalTime()) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		/// <summary>
		/// Converts a UTC DateTime to a Unix time in milliseconds.
		/// </summary>
		/// <param name="source">The datetime to convert to a Unix time.</param>
		/// <returns>Unix time in milliseconds.</returns>
		public static long ToUnixTimeInMilliseconds(this DateTime source)
		{
			// Sub-millisecond ticks are truncated toward zero.
			return (long) ((source.ToUniversalTime()) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
		}

		public static DateTime TrimMilliseconds(this DateTime value)
		{
			// This also drops ticks below one millisecond, and the Kind is kept.
			return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, 0, value.Kind);
		}

		public static DateTimeOffset TrimMilliseconds(this DateTimeOffset value)
		{
			// The offset is kept, as the Kind is kept for DateTime.
			return new DateTimeOffset(value.DateTime.TrimMilliseconds(), value.Offset);
		}
	}
}
