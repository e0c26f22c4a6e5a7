using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents a select command text builder.
    /// </summary>
    public interface ISelectCommandTextBuilder : IDatabaseCommandTextBuilder
    {
        /// <summary>
        /// Specifies the column to use for result ordering.
        /// </summary>
        /// <param name="value">Column name.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandTextBuilder OrderBy(string value);

        /// <summary>
        /// Specifies the maximum number of rows to return.
        /// </summary>
        /// <param name="value">Maximum number of rows; or null to return all rows.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandTextBuilder Top(int? value);

        /// <summary>
        /// Specifies whether results should be ascending or descending.
        /// </summary>
        /// <param name="value">True to return ascending results; false to return descending; null for storage-engine default.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandTextBuilder Ascending(bool? value);

        /// <summary>
        /// Specifies filter criteria used as the WHERE clause.
        /// </summary>
        /// <param name="filters">Filter criteria.</param>
        /// <returns>Command builder.</returns>
        ISelectCommandTextBuilder Where(IFilterCollection filters);       
    }
}
