/*
 * Turns a date string from Jira into a DateTime, first with DateTime.Parse and, when that fails,
 * by reading a relative day word followed by a time of day.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain
{
    public class JiraDateTimeHelpers
    {
        public static DateTime DateFromJiraDateString(string date)
        {
            try
            {
                return DateTime.Parse(date);
            }
            catch (FormatException)
            {
                // The fallback expects "<day> <time>": the text before the first space is Today,
                // Yesterday or an English day-of-week name, and the rest is a time. With no space,
                // IndexOf returns -1 and Substring throws.
                var split = date.IndexOf(" ");
                var datePart = date.Substring(0, split);
                var dateStamp = DateTime.Parse(date.Substring(split + 1, date.Length - (split + 1)));

                if (datePart == "Today")
                {
                    var now = DateTime.Now;
                    return new DateTime(now.Year, now.Month, now.Day, dateStamp.Hour, dateStamp.Minute, 0);
                }

                if (datePart == "Yesterday")
                {
                    var now = DateTime.Now.AddDays(-1);
                    return new DateTime(now.Year, now.Month, now.Day, dateStamp.Hour, dateStamp.Minute, 0);

                }

                var parsedDay = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), datePart);
                var present = DateTime.Now;
                // Example: on a Wednesday, "Monday 10:30" gives 3 - 1 = 2, so two days back;
                // "Friday" gives 3 - 5 = -2, raised to 5, so the previous Friday. Seconds are set
                // to zero.
                var days = present.DayOfWeek - parsedDay;
                if (days < 0)
                {
                    days += 7;
                }
                var date1 = present.Subtract(new TimeSpan(days, 0, 0, 0));

                return new DateTime(date1.Year, date1.Month, date1.Day, dateStamp.Hour, dateStamp.Minute, 0);
            }

        }
    }
}
