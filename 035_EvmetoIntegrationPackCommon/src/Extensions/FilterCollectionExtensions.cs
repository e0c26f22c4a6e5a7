/*
 * Reports whether the filters match every name-value pair given; an empty dictionary gives true,
 * since All over no items is true.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Extensions
{
    public static class FilterCollectionExtensions
    {
        public static bool IsMatch(this IFilterCollection source, IDictionary<string, object> values)
        {
            return values.All(x => source.Matches(x.Key, x.Value));
        }
    }
}
