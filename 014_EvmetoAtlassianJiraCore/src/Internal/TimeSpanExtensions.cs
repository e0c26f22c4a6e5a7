/*
 * Formats TimeSpan and DateTime values as strings for Jira.
 */
using System;
using System.Globalization;
using System.Text;

namespace Evmeto.Atlassian.Jira.Core.Internal
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Seconds are dropped and zero parts are skipped, e.g. 1 day, 2 hours, 0 minutes gives "1d
        /// 2h"; a zero span gives an empty string.
        /// </summary>
        public static string ToJiraTimeValueString(this TimeSpan value)
        {
            var estimateBuilder = new StringBuilder();
            if (value.Days != 0)
            {
                estimateBuilder.Append($"{value.Days}d ");
            }

            if (value.Hours != 0)
            {
                estimateBuilder.Append($"{value.Hours}h ");
            }

            if (value.Minutes != 0)
            {
                estimateBuilder.Append($"{value.Minutes}m ");
            }

            return estimateBuilder.ToString().TrimEnd();
        }

        public static string ToJiraDateTimeString(this DateTime value)
        {
            // UTC values are shifted to local time first, so the offset printed by zzz matches the
            // local clock.
            var str = (value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value).ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
            // The only colon after the time is the offset's, so removing it turns "+02:00" into
            // "+0200".
            int startIndex = str.LastIndexOf(":", StringComparison.InvariantCulture);
            return str.Remove(startIndex, 1);
        }
    }
}
