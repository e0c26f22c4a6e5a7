/*
 * Run-time context that gives a command the Orchestrator activity response to write results into,
 * and a logger.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    public interface IExecuteContextBase: IInputContext
    {
        IActivityResponse ActivityResponse { get; }
        ILogger Logger { get; }
    }
}
