using System;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        ///     Convert the TimeSpan value into a Jira time value string like 1d 2h 3m
        ///     Only using days, hours and minutes, omitting anything smaller
        /// </summary>
        /// <param name="value">TimeValue</param>
        /// <returns>Jira formatted string: 1d 2h 3m</returns>
        public static string ToJiraTimeValueString(this TimeSpan value)
        {
            // The Seconds/60 term is always 0 in integer division, so seconds are dropped and not
            // rounded. For example, 1 day 2:03:59 gives "1d 2h 3m", and hours beyond days are
            // never carried over.
            return $"{value.Days}d {value.Hours}h {(value.Minutes + ((value.Seconds + (value.Milliseconds / 1000)) / 60))}m";
        }

        /// <summary>
        ///     Convert the DateTime value into a Jira DateTime string like 2017-02-20T09:12:53.000-0600
        /// </summary>
        /// <param name="value">DateTime</param>
        /// <returns>Jira formatted string: 2017-02-20T09:12:53.000-0600</returns>
        public static string ToJiraDateTimeString(this DateTime value)
        {
            string returnValue = (value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
            // Removes the colon in the offset, so "-06:00" becomes "-0600". The last colon in the
            // string is always the one inside the offset.
            int colonIndex = returnValue.LastIndexOf(":", StringComparison.InvariantCulture);
            return returnValue.Remove(colonIndex, 1);
        }
    }
}
