/*
 * Splits text on the first character of Configuration.Select and returns no items when that
 * character does not occur.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public class SplitOutputParser : OutputParser
    {
        public SplitOutputParser(Output configuration) : base(configuration)
        { }

        public override IEnumerable<string> Parse(string text)
        {
            var result = text.Split(Configuration.Select[0]);

            // Text "ab" with separator ',' splits to just ["ab"] and is reported as empty, while
            // "a,b" gives ["a","b"].
            if (result.Count() == 1 && result[0] == text)
            {
                return new List<string>();
            }

            return result;
        }
    }
}
