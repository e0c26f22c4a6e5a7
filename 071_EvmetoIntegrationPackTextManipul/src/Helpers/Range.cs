/*
 * Sets of 1-based positions. SimpleRange is an inclusive interval, CompositeRange the union of
 * several ranges, and RangeParser turns text such as "1,3-5,8-END" into a CompositeRange that
 * holds 1, 3, 4, 5 and 8 onward; SelectRange keeps the items whose position it contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public abstract class Range
    {
        public abstract bool ContainsValue(int value);
    }

    public class SimpleRange : Range
    {
        public SimpleRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Minimum { get; private set; }
        public int Maximum { get; private set; }

        public override bool ContainsValue(int value)
        {
            // Both ends are inclusive, so SimpleRange(3, 5) holds 3, 4 and 5; a minimum above the
            // maximum holds nothing.
            return Minimum <= value && value <= Maximum;
        }
    }

    public class CompositeRange : Range
    {
        readonly List<Range> _ranges = new List<Range>();

        public CompositeRange(IEnumerable<Range> ranges)
        {
            _ranges.AddRange(ranges);
        }

        public List<Range> Ranges { get { return _ranges; } }

        public override bool ContainsValue(int value)
        {
            // A composite with no ranges contains nothing, which is what an empty or all-comma
            // expression produces.
            return _ranges.Any(x => x.ContainsValue(value));
        }
    }

    public static class RangeParser
    {
        public static Range Parse(string expression)
        {
            // The CompositeRange constructor enumerates DoParse at once, so an invalid part throws
            // here rather than when the range is used; a null expression throws
            // NullReferenceException at Split.
            return new CompositeRange(DoParse(expression));
        }

        private static IEnumerable<Range> DoParse(string expression)
        {
            // Empty parts are dropped, so "1,,3" equals "1,3"; each pattern allows whitespace
            // around numbers and dashes.
            var parts = expression.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                // A lone number becomes a range holding just that value.
                var match = Regex.Match(part, "^\\s*(\\d+)\\s*$");
                if (match.Success)
                {
                    // A number above int.MaxValue makes int.Parse throw OverflowException.
                    var startIndex = int.Parse(match.Groups[1].Value);
                    yield return new SimpleRange(startIndex, startIndex);
                    continue;
                }

                match = Regex.Match(part, "^\\s*(\\d+)\\s*-\\s*(\\d+)\\s*$");
                if (match.Success)
                {
                    var start = int.Parse(match.Groups[1].Value);
                    var end = int.Parse(match.Groups[2].Value);
                    yield return new SimpleRange(start, end);
                    continue;
                }
                
                // END must be upper case and stands for int.MaxValue, e.g. "8-END" covers 8
                // onward.
                match = Regex.Match(part, "^\\s*(\\d+)\\s*-\\s*END\\s*$");
                if (match.Success)
                {
                    var start = int.Parse(match.Groups[1].Value);
                    yield return new SimpleRange(start, int.MaxValue);
                    continue;
                }

                // Anything else, such as "5-" or "a", fails all three patterns.
                throw new ArgumentException("The specified range is invalid.");
            }
        }
    }
}
