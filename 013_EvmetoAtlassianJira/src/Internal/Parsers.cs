/*
 * Parses Jira-style duration text such as "1w 2d 3h 15m" into a TimeSpan by picking out the number
 * before each unit letter. A week counts as seven days, and absent units stay zero.
 */
using System;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace Evmeto.Atlassian.Jira.Internal
{
    public static class Parsers
    {
        public static TimeSpan ParseJiraTimespan(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return TimeSpan.Zero;
            }

            var days = 0;
            var hours = 0;
            var minutes = 0;
            var seconds = 0;
            // Each unit uses only its first match, so "2h 3h" gives two hours; a number too large
            // for int makes int.Parse throw.
            var match = Regex.Match(value, @"(\d+)w");
            if (match.Success)
            {
                var weeks = int.Parse(match.Groups[1].Value);
                days += weeks * 7;
            }
            
            match = Regex.Match(value, @"(\d+)d");
            if (match.Success)
            {
                var additionalDays = int.Parse(match.Groups[1].Value);
                days += additionalDays;
            }

            match = Regex.Match(value, @"(\d+)h");
            if (match.Success)
            {
                hours = int.Parse(match.Groups[1].Value);
            }

            match = Regex.Match(value, @"(\d+)m");
            if (match.Success)
            {
                minutes = int.Parse(match.Groups[1].Value);
            }

            match = Regex.Match(value, @"(\d+)s");
            if (match.Success)
            {
                seconds = int.Parse(match.Groups[1].Value);
            }

            // The constructor carries overflow upward, so "90m" becomes one hour thirty minutes.
            return new TimeSpan(days, hours, minutes, seconds);
        }
    }
}
