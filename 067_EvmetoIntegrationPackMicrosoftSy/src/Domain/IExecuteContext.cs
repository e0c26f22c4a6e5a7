/*
 * Context for an activity's run step: on top of the shared input context, it exposes a gateway
 * from the PowerShell framework, the Orchestrator activity response that receives results, and an
 * activity logger.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using IActivityLogger = Evmeto.Common.Integration.Activity.Log.IActivityLogger;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain {
    public interface IExecuteContext : IInputContext {
        IPsGateway PsGateway { get; }
        IActivityResponse ActivityResponse { get; }
        IActivityLogger Logger { get; }
    }
}
