using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.BMC.Remedy.Extensions
{
    /// <summary>
    /// Extension methods for a collection of filters
    /// </summary>
    public static class FilterCollectionExtensions
    {
        /// <summary>
        /// Converts the collection of filters into a query that can be supplied to the RemedyService
        /// </summary>
        /// <param name="source">The collection of filters supplied by the activity</param>
        /// <param name="fields">A list of fields available on the target object</param>
        /// <returns>A query suitable for passing to the Remedy service</returns>
        public static string GenerateQuery(this IEnumerable<IFilterCriteria> source, IEnumerable<RemedyField> fields)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Criteria are combined with AND only; an empty collection yields an empty query
            // string. A null fields collection throws inside FindByNameOrId.
            return string.Join(" AND ", source.Select(x => x.GenerateQuery(fields)).ToArray());
        }
    }
}
