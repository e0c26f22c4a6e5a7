/*
 * Splits the text on one separator character. Only the first character of Select is used, so
 * Select must not be empty.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public class SplitOutputParser : OutputParser
    {
        public SplitOutputParser(Output configuration)
            : base(configuration)
        {
        }

        public override IEnumerable<string> Parse(string text)
        {
            var parts = text.Split(Configuration.Select[0]);
            // When the separator never occurs, Split returns the whole text as its only part, and
            // that is reported as no values. For example, "abc" on "," gives an empty list, while
            // "a,b" gives "a" and "b".
            return parts.Count() == 1 && parts[0] == text
                                 ? new List<string>()
                                 : parts;
        }
    }
}
