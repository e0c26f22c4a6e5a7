using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Data.Common;
using System.Data.SqlClient;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents a select command builder.
    /// </summary>
    public interface ISelectCommandBuilder : IDatabaseCommandBuilder
    {
        /// <summary>
        /// Specifies the column to use for result ordering.
        /// </summary>
        /// <param name="value">Column name.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandBuilder OrderBy(string value);

        /// <summary>
        /// Specifies the maximum number of rows to return.
        /// </summary>
        /// <param name="value">Maximum number of rows; or null to return all rows.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandBuilder Top(int? value);

        /// <summary>
        /// Specifies whether results should be ascending or descending.
        /// </summary>
        /// <param name="value">True to return ascending results; false to return descending; null for storage-engine default.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandBuilder Ascending(bool? value);

        /// <summary>
        /// Specifies filter criteria used as the WHERE clause.
        /// </summary>
        /// <param name="filters">Filter criteria.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandBuilder Where(IFilterCollection filters);
    }
}
