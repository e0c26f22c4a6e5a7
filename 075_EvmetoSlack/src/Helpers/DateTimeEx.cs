using System;
using System.Globalization;

using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Slack.Helpers
{
    /// <summary>
    ///     Extends <see cref="DateTime"/> objects and values.
    /// </summary>
    public static class DateTimeEx
    {
        /// <summary>
        ///     Converts the specified <see cref="DateTime"/> object to Slack's timestamp representation.
        /// </summary>
        /// <param name="dateTime">The <see cref="DateTime"/> value to convert.</param>
        /// <returns>A Slack Unix timestamp.</returns>
        public static string ToSlackTimestamp(this DateTime dateTime)
        {
            // Relies on ToUnixTime from a common extension. The result is formatted invariantly so
            // it never contains culture-specific separators.
            return dateTime.ToUnixTime().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Converts the specified Slack timestamp value to a <see cref="DateTime"/> object.
        /// </summary>
        /// <param name="value">The Slack timestamp value.</param>
        /// <returns>A <see cref="DateTime"/> object representing UTC time.</returns>
        public static DateTime ToDateTimeUtc(this string value)
        {
            // Throws for null or empty input before parsing.
            Ensure.String.IsNotNullOrEmpty(value, nameof(value));

            // Only the whole-second part before the dot is used. "1600000000.000100" splits into
            // two parts and yields 2020-09-13 12:26:40 UTC, dropping the fractional part.
            var array = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // More than one dot, as in "1.2.3", is rejected. Because RemoveEmptyEntries is used,
            // ".5" gives one part and "5." is accepted as 5.
            if (array.Length != 1 && array.Length != 2)
            {
                throw InvalidTimestampException(value);
            }

            // A leading sign is allowed, so negative seconds parse. Values outside the years 0001
            // to 9999 make FromUnixTimeSeconds throw ArgumentOutOfRangeException rather than
            // FormatException.
            if (!long.TryParse(array[0], out var parsedValue))
            {
                throw InvalidTimestampException(value);
            }

            // The returned DateTime has Kind Unspecified even though the value is UTC.
            return DateTimeOffset.FromUnixTimeSeconds(parsedValue).DateTime;
        }

        /// <summary>
        ///     Converts the specified Slack timestamp value to a <see cref="DateTime"/> object in local time.
        /// </summary>
        /// <param name="value">The Slack timestamp value.</param>
        /// <returns>A <see cref="DateTime"/> object in local time.</returns>
        public static DateTime ToDateTimeLocal(this string value)
        {
            // Because the Kind is Unspecified, ToLocalTime treats the value as local and returns
            // it unchanged, not shifted from UTC.
            return value.ToDateTimeUtc().ToLocalTime();
        }

        private static Exception InvalidTimestampException(string value)
        {
            return new FormatException($"The value {value} is not a valid Slack timestamp value.");
        }
    }
}
