/*
 * Keeps the strings of a sequence whose 1-based position falls inside a Range.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.TextManipulation.Helpers;

namespace Evmeto.IntegrationPack.TextManipulation.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The null check lives outside the iterator so it throws as soon as SelectRange is called,
        /// not on first enumeration.
        /// </summary>
        public static IEnumerable<string> SelectRange(this IEnumerable<string> source, Range range)
        {
            if (source == null)
            {
                throw new ArgumentException("source");
            }
            
            return RangeIterator(source, range);
        }

        private static IEnumerable<string> RangeIterator(IEnumerable<string> source, Range range)
        {
            // Positions start at 1 to match RangeParser, e.g. range "2-3" over a, b, c, d yields b
            // and c.
            var index = 1;
            using (var enumerator = source.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    if (range.ContainsValue(index))
                    {
                        yield return enumerator.Current;
                    }
                    index = index + 1;
                }
            }
        }
    }
}
