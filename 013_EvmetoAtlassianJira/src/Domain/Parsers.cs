/*
 * Converts a Jira duration text such as 2w 3d 4h 15m into a TimeSpan by matching each unit on its
 * own.
 */
using System;
using System.Text.RegularExpressions;

namespace Evmeto.Atlassian.Jira.Domain
{
	public static class Parsers
	{
		public static TimeSpan ParseJiraTimespan(string value)
		{
			// Null or empty text yields a zero duration.
			if (string.IsNullOrEmpty(value))
			{
				return TimeSpan.Zero;
			}

			int days = 0;

			// Each unit takes its first match only; weeks count as seven days and are added to the
			// days, so 2w 3d 4h 15m 10s gives 17 days, 4 hours, 15 minutes and 10 seconds.
			Match match = Regex.Match(value, @"(\d+)w");
			if (match.Success)
			{
				int weeks = int.Parse(match.Groups[1].Value);
				days += weeks * 7;
			}

			match = Regex.Match(value, @"(\d+)d");
			if (match.Success)
			{
				int dayMatch = int.Parse(match.Groups[1].Value);
				days += dayMatch;
			}

			int hours = 0;
			match = Regex.Match(value, @"(\d+)h");
			if (match.Success)
			{
				hours = int.Parse(match.Groups[1].Value);
			}

			int minutes = 0;
			match = Regex.Match(value, @"(\d+)m");
			if (match.Success)
			{
				minutes = int.Parse(match.Groups[1].Value);
			}

			int seconds = 0;
			match = Regex.Match(value, @"(\d+)s");
			if (match.Success)
			{
				seconds = int.Parse(match.Groups[1].Value);
			}

			return new TimeSpan(days,
								hours,
								minutes,
								seconds);
		}
	}
}
