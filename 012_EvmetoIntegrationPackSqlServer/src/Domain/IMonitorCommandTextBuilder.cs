using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    /// <summary>
    /// Represents a monitoring command text builder.
    /// </summary>
    public interface IMonitorCommandTextBuilder : IDatabaseCommandTextBuilder
    {
        /// <summary>
        /// Specifies the input collection defining the row values to insert.
        /// </summary>
        /// <param name="inputs">Input collection.</param>
        /// <returns>Command builder.</returns>
        IMonitorCommandTextBuilder Set(IInputCollection inputs);
        /// <summary>
        /// Identities of the rows to update. Each one becomes a positional parameter in the IN
        /// list, in enumeration order, so values have to be bound in that same order.
        /// </summary>
        IMonitorCommandTextBuilder Where(IEnumerable<object> identities);       
    }
}
