using System;
using System.Globalization;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Provides helper methods for date conversions supporting the
    /// exact string formats expected by the Orchestrator API.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Removes any milliseconds from the specified date
        /// to the most recently occurring whole second.
        /// </summary>
        /// <param name="value">The date.</param>
        /// <returns>
        /// A copy of <paramref name="value"/> with any milliseconds
        /// before the last second removed.
        /// </returns>
        public static DateTime TrimMilliseconds(this DateTime value)
        {
            // Rebuilding from components drops every tick below one second, so 10:15:30.999
            // becomes 10:15:30 (truncated, never rounded up). Kind is passed through so a UTC or
            // local value keeps its meaning.
            return new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, 0, value.Kind);
        }

        /// <summary>
        /// Removes any milliseconds from the specified date
        /// to the most recently occurring whole second.
        /// </summary>
        /// <param name="value">The date.</param>
        /// <returns>
        /// A copy of <paramref name="value"/> with any milliseconds
        /// before the last second removed.
        /// </returns>
        public static DateTimeOffset TrimMilliseconds(this DateTimeOffset value)
        {
            // Same truncation as the DateTime overload. The original Offset is kept, so the result
            // is the same instant minus its fraction of a second.
            return new DateTimeOffset(value.Year, value.Month, value.Day, value.Hour, value.Minute, value.Second, 0, value.Offset);
        }

        /// <summary>
        /// Converts the value of the current date time to
        /// an XML-formatted string without a timezone specifier.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// A string representation of the date formatted as yyyy-MM-ddTHH:mm:ss
        /// using Gregorian calendar numbers and 24-hour time.
        /// </returns>
        public static string ToOrchestratorDateTimeString(this DateTime value)
        {
            // The invariant culture keeps '-' and ':' as separators whatever the thread culture
            // is. No zone is written, so UTC and local values with the same clock reading give the
            // same text.
            return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the value of the current date time to
        /// an XML-formatted string without a timezone specifier.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// A string representation of the date formatted as yyyy-MM-dd
        /// using Gregorian calendar numbers.
        /// </returns>
        public static string ToOrchestratorDateString(this DateTime value)
        {
            // The time and Kind are ignored and no zone conversion happens.
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the value of the current date time to
        /// an XML-formatted string without a timezone specifier.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// A string representation of the date formatted as yyyy-MM-dd
        /// using Gregorian calendar numbers.
        /// </returns>
        public static string ToOrchestratorDateString(this DateTimeOffset value)
        {
            // Uses the offset's own clock, unlike ToOrchestratorDateTimeString(DateTimeOffset). At
            // 23:30 +00:00 this prints that day even where local time has already moved to the
            // next day.
            return value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts the value of the current date time to
        /// an XML-formatted string without a timezone specifier.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// A string representation of the date formatted as yyyy-MM-ddTHH:mm:ss
        /// using Gregorian calendar numbers and 24-hour time.
        /// </returns>
        /// <remarks>
        /// This method converts from the timezone component of this DateTimeOffset
        /// to local time prior to calling ToString.
        /// </remarks>
        public static string ToOrchestratorDateTimeString(this DateTimeOffset value)
        {
            // LocalDateTime converts to the server's time zone, so the text depends on the
            // machine. 12:00 +00:00 on a +02:00 server prints 14:00:00.
            return value.LocalDateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
