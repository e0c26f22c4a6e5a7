using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents a delete command text builder.
    /// </summary>
    public interface IDeleteCommandTextBuilder : IDatabaseCommandTextBuilder
    {
        /// <summary>
        /// Specifies filter criteria used as the WHERE clause.
        /// </summary>
        /// <param name="filters">Filter criteria.</param>
        /// <returns>Command builder.</returns>
        IDeleteCommandTextBuilder Where(IFilterCollection filters);       
    }
}
