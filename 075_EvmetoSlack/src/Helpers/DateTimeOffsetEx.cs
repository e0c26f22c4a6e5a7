using System;
using System.Globalization;

using EnsureThat;

namespace Evmeto.Slack.Helpers
{
    /// <summary>
    /// Extends <see cref="DateTimeOffset"/> objects and values.
    /// </summary>
    public static class DateTimeOffsetEx
    {
        /// <summary>
        /// Converts the specified <see cref="DateTimeOffset"/> object to Slack's timestamp representation.
        /// </summary>
        /// <param name="dateTime">The <see cref="DateTimeOffset"/> value to convert.</param>
        /// <returns>A Slack Unix timestamp.</returns>
        public static string ToSlackTimestamp(this DateTimeOffset dateTime)
        {
            // ToString never returns null, so the fallback is never used. Any fraction of a second
            // is truncated.
            return dateTime.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// Converts the specified Slack timestamp value to a <see cref="DateTimeOffset"/> object.
        /// </summary>
        /// <param name="value">The Slack timestamp value.</param>
        /// <returns>A <see cref="DateTimeOffset"/> object.</returns>
        public static DateTimeOffset ConvertTimestampToDateTimeOffset(this string value)
        {
            Ensure.String.IsNotNullOrEmpty(value, nameof(value));

            // Uses the same split rules as DateTimeEx.ToDateTimeUtc: the seconds part before the
            // dot is kept and the fraction is discarded.
            var array = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (array.Length != 1 && array.Length != 2)
            {
                throw InvalidTimestampException(value);
            }

            // A "." on its own leaves no entries and is rejected by the length check before this
            // line.
            if (!long.TryParse(array[0], out var parsedValue))
            {
                throw InvalidTimestampException(value);
            }

            // The result always has a zero offset. For example, "1600000000.123" gives
            // 2020-09-13T12:26:40+00:00.
            return DateTimeOffset.FromUnixTimeSeconds(parsedValue);
        }


        private static Exception InvalidTimestampException(string value)
        {
            return new FormatException($"The value {value} is not a valid Slack timestamp value.");
        }
    }
}
