/*
 * Orchestrator activity that delegates design and execution to the factory command named "Get
 * Groups", with contexts from the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    /// <summary>
    /// ShowFilters is on, so the group data it publishes can be filtered in the runbook.
    /// </summary>
    [Activity(@"Get Groups", ShowInputs = true, ShowFilters = true)]
    public class GetGroups : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get Groups");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get Groups");
            command.Execute(ctx);
        }
    }
}
