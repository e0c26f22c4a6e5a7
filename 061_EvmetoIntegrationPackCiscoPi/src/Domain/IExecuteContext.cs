/*
 * Run-time context that joins input lookups and the service with the activity response and a
 * logger.
 */
using Evmeto.Common.Integration.Activity.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public interface IExecuteContext : IInputContext, ICiscoPiExecuteContext
    {
        IActivityResponse ActivityResponse { get; }

        IActivityLogger Logger { get; }
    }
}
