/*
 * Extracts one string per regular-expression match. Select is the pattern, and RegexOptions from
 * the configuration modify it.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public class RegexOutputParser : OutputParser
    {
        public RegexOutputParser(Output configuration)
            : base(configuration)
        {
        }

        public override IEnumerable<string> Parse(string text)
        {
            // Parse is an iterator, so matching runs again on each enumeration.
            var matches = Regex.Matches(text, Configuration.Select, Configuration.RegexOptions);
            foreach (Match match in matches)
            {
                var builder = new StringBuilder();
                // Group 0, the whole match, is skipped, and groups 1 and up are concatenated. For
                // example, pattern (\d+)-(\w+) on "12-ab" yields "12ab". A pattern without groups
                // yields an empty string per match.
                for (var i = 1; i < match.Groups.Count; i++)
                {
                    builder.Append(match.Groups[i].Value);
                }

                yield return builder.ToString();
            }
        }
    }
}
