using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents an insert command text builder.
    /// </summary>
    public interface IInsertCommandTextBuilder : IDatabaseCommandTextBuilder
    {
        /// <summary>
        /// Specifies the input collection defining the row values to insert.
        /// </summary>
        /// <param name="inputs">Input collection.</param>
        /// <returns>Command builder.</returns>
        IInsertCommandTextBuilder Values(IInputCollection inputs);       
    }
}
