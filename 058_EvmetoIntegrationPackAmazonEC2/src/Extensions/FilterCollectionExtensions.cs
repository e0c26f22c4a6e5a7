/*
 * Turns the user's filter conditions into EC2 request filters: only equal-to conditions are kept,
 * and each is matched by display name to a filter map; names with no map are dropped.
 */
using Amazon.EC2.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Amazon.EC2.Common;

namespace Evmeto.IntegrationPack.Amazon.EC2.Extensions
{
    public static class FilterCollectionExtensions
    {
        public static IEnumerable<Filter> ResolveFilters(this IFilterCollection source, IEnumerable<FilterMap> filterMaps)
        {
            foreach(var filter in source.Where(x => x.Relation == Relation.EqualTo))
            {
                // When several maps share a display name, the first one wins.
                var map = filterMaps.FirstOrDefault(x => x.DisplayName == filter.Name);
                if(map != null) yield return map.CreateFilter(filter.Value);
            }
        }
    }
}
