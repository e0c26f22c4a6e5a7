namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers
{
    using System;

    /// <summary>
    /// Unix timestamps are handled by the EMP API using DateTime
    /// variables. This class provides a set of methods to handle
    /// the conversion of Unix timestamps to and from DateTime
    /// variables.
    /// </summary>
    public sealed class UnixTimestamp
    {
        /// <summary>
        /// Convert a DateTime variable to a Unix timestamp
        /// </summary>
        /// <param name="date">The date and time</param>
        /// <returns>A Unix timestamp</returns>
        public static long FromDateTime(DateTime date)
        {
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Floor rounds toward negative infinity, so times before 1970 with a fraction of a
            // second move one second earlier, and sub-second parts are never rounded up. The Kind
            // of date is ignored; a local time is treated as if it were UTC.
            return (long)Math.Floor((date - time).TotalSeconds);
        }

        /// <summary>
        /// Convert a Unix timestamp to a DateTime variable
        /// </summary>
        /// <param name="value">The Unix timestamp</param>
        /// <returns>A DateTime variable</returns>
        public static DateTime ToDateTime(long value)
        {
            //0-based time epoch: January 1 1970 GMT
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0);
            // The result has DateTimeKind.Unspecified, and values outside the DateTime range
            // throw.
            date = date.Add(TimeSpan.FromSeconds(value));
            return date;
        }

        private UnixTimestamp() { }
    }
}
