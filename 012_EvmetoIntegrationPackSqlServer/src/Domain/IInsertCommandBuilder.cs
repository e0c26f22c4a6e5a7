using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Data.Common;
using System.Data.SqlClient;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents an insert command builder.
    /// </summary>
    public interface IInsertCommandBuilder : IDatabaseCommandBuilder
    {
        /// <summary>
        /// Specifies the input collection defining the row values to insert.
        /// </summary>
        /// <param name="inputs">Input collection.</param>
        /// <returns>Command builder.</returns>
        IInsertCommandBuilder Values(IInputCollection inputs);       
    }
}
