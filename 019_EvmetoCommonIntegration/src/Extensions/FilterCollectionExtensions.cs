using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Data;
using System.Linq;

namespace Evmeto.Common.Integration.Extensions
{
    /// <summary>
    /// Extension methods for IFilterCollection
    /// </summary>
    public static class FilterCollectionExtensions
    {
        /// <summary>
        /// Determines if the supplied values match the filter collection.
        /// </summary>
        /// <param name="source">Filter collection.</param>
        /// <param name="values">Dictionary of values.</param>
        /// <returns>True if the values match the filter collection.</returns>
        public static bool MatchesDictionary(this IFilterCollection source, IDictionary<string, object> values)
        {
            return values.All(x => source.Matches(x.Key, x.Value));
        }

        /// <summary>
        /// Determines if the supplied row matches the filter collection.
        /// </summary>
        /// <param name="source">Filter collection.</param>
        /// <param name="dataRow">Data row.</param>
        /// <returns>True if the values match the filter collection.</returns>
        public static bool MatchesRow(this IFilterCollection source, DataRow dataRow)
        {
            return dataRow.Table.Columns.Cast<DataColumn>().All(x => source.Matches(x.ColumnName, dataRow[x]));
        }
    }
}
