/*
 * Matches the configured Select pattern against the text using the configured RegexOptions, and
 * yields one string for each match.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Publish
{
    public class RegexOutputParser : OutputParser
    {
        public RegexOutputParser(CustomOutput configuration) : base(configuration)
        {
        }

        public override IEnumerable<string> Parse(string text)
        {
            var matches = Regex.Matches(text, Configuration.Select, Configuration.RegexOptions);
            foreach (Match match in matches)
            {
                var value = new StringBuilder();
                // Group 0 is the whole match, so it is skipped and the capture groups are joined.
                // For example, (\d+)-(\d+) on "1-2 3-4" yields "12" and then "34". A pattern with
                // no groups yields one empty string per match.
                for (var index = 1; index < match.Groups.Count; index++)
                {
                    value.Append(match.Groups[index].Value);
                }

                yield return value.ToString();
            }
        }
    }
}
