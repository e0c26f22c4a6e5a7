using System;

namespace Evmeto.Common.Extensions
{
    /// <summary>
    /// Extensions for use with <see cref="DateTime"/> instances.
    /// </summary>
    public static class DateTimeExtensions
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts the date to a Unix timestamp (whole seconds since 1970-01-01 UTC).
        /// </summary>
        public static long ToUnixTime(this DateTime source)
        {
            // Local and unspecified values are converted to UTC first; fractions of a second are
            // truncated.
            return (long)(source.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }
    }
}
