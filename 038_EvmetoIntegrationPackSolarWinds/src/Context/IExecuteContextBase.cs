/*
 * Run-time context that adds, on top of input access, the Orchestrator response for the activity
 * and a logger for the run.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Service;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public interface IExecuteContextBase : IInputContext
    {
        IActivityResponse ActivityResponse { get; }

        ILogger Logger { get; }
    }
}
