/*
 * Orchestrator activity that forwards design and execution to the factory command "Get Group
 * Members"; the base class supplies both contexts.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    /// <summary>
    /// Filters are shown for this activity, letting runbook authors narrow the published members.
    /// </summary>
    [Activity(@"Get Group Members", ShowInputs = true, ShowFilters = true)]
    public class GetGroupMembers : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get Group Members");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Get Group Members");
            command.Execute(ctx);
        }
    }
}
