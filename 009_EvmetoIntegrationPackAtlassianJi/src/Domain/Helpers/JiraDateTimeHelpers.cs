/*
 * Converts a Jira date string to a DateTime. It tries a normal parse first, then a relative form
 * such as "Today 10:30", "Yesterday 10:30" or "Monday 10:30", resolved against the current local
 * date with seconds set to zero.
 */
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Helpers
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
				// Parse the date path
				var n = date.IndexOf(" ");
				var e = date.Substring(0, n);
				var time = DateTime.Parse(date.Substring(n + 1, date.Length - (n + 1)));
				if (e == "Today")
				{
					var d = DateTime.Now;

					return new DateTime(d.Year, d.Month, d.Day, time.Hour, time.Minute, 0);
				}
				else if (e == "Yesterday")
				{
					var d = DateTime.Now.AddDays(-1);

					return new DateTime(d.Year, d.Month, d.Day, time.Hour, time.Minute, 0);
				}
				else
				{
					var day = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), e);
					var d = DateTime.Now;

					// Counts days back to the most recent matching weekday, today included. On a
					// Wednesday (3), "Monday" (1) gives 2 days back, and "Friday" (5) gives -2 + 7
					// = 5.
					var diff = (int)d.DayOfWeek - (int)day;
					if (diff < 0)
					{
						diff += 7;
					}

					var dt = d.Subtract(new TimeSpan(diff, 0, 0, 0));

					return new DateTime(dt.Year, dt.Month, dt.Day, time.Hour, time.Minute, 0);

				}

			}
		}
	}
}
