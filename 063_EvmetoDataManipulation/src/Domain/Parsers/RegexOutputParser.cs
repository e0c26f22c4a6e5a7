/*
 * Yields one string per regex match of Configuration.Select, using Configuration.RegexOptions. The
 * regex runs lazily, on enumeration.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public class RegexOutputParser : OutputParser
    {
        public RegexOutputParser(Output configuration) : base(configuration)
        { }

        public override IEnumerable<string> Parse(string text)
        {
            var matches = Regex.Matches(text, Configuration.Select, Configuration.RegexOptions);
            foreach (Match match in matches)
            {
                var stringBuilder = new StringBuilder();

                // Group 0 is the whole match and is skipped. Captured groups are joined without a
                // separator, so (\w+)=(\d+) on "a=1 b=2" yields "a1" and "b2", and a pattern with
                // no groups yields "" per match.
                for (var i = 1; i < match.Groups.Count; i++)
                {
                    stringBuilder.Append(match.Groups[i].Value);
                }

                yield return stringBuilder.ToString();
            }
        }
    }
}
