/*
 * Combines hash codes into one value: starting at 5381, each step computes hash*33 xor next, so an
 * empty sequence yields 5381.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Extensions
{
    public static class EnumerableExtensions
    {
        public static int CombineHashCodes(this IEnumerable<int> source)
        {
            return source.Aggregate(5381, (hash, next) => ((hash << 5) + hash) ^ next);
        }
    }
}
