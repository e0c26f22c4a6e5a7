/*
 * Converts between Unix-epoch seconds and DateTime values.
 */
using System;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils
{
    public class DateUtils
    {
        public static DateTime TimeStampToDateTime( double timeStamp )
        {
            DateTime dateTime = new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
            // The result's Kind is Unspecified, which ToLocalTime treats as UTC.
            dateTime = dateTime.AddSeconds( timeStamp );
            return dateTime;
        }

        public static long DateTimeToUnixTimestamp(DateTime target)
        {
            // Convert.ToInt64 rounds fractional seconds to the nearest whole second, so 1.5
            // becomes 2.
            var date = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
            return Convert.ToInt64((target - date).TotalSeconds);
        }
    }
}
