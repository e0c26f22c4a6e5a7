/*
 * Execution context: on top of the named input lookups, it carries the AD service, a logger and
 * the activity response. That response and ActivityFilters match the two arguments of
 * IPublisher.Publish.
 */
using IInputContext = Evmeto.Common.PowerShellFramework.Context.IInputContext;
using Evmeto.Common.Integration.Activity.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context
{
    public interface IExecuteContext : IInputContext 
    {
        IAdService AdService { get; }
        IActivityLogger Logger { get; }
        IActivityResponse ActivityResponse { get; }
    }
}
