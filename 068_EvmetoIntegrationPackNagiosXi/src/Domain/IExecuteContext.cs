/*
 * Run-time context combining input access and the Nagios API service with the response to publish
 * into and a logger.
 */
using Evmeto.Common.Integration.Activity.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public interface IExecuteContext : IInputContext, INagiosXiExecuteContext
    {
        IActivityResponse ActivityResponse { get; }
        IActivityLogger Logger { get; }
    }
}
