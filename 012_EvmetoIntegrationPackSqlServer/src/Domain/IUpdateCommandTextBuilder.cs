using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents an update command text builder.
    /// </summary>
    public interface IUpdateCommandTextBuilder : IDatabaseCommandTextBuilder
    {
        /// <summary>
        /// Specifies the input collection defining the row values to insert.
        /// </summary>
        /// <param name="inputs">Input collection.</param>
        /// <returns>Command builder.</returns>
        IUpdateCommandTextBuilder Set(IInputCollection inputs);

        /// <summary>
        /// Specifies filter criteria used as the WHERE clause.
        /// </summary>
        /// <param name="filters">Filter criteria.</param>
        /// <returns>Command builder.</returns>
        IUpdateCommandTextBuilder Where(IFilterCollection filters);       
    }
}
