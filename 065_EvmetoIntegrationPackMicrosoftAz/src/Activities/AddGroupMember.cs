/*
 * Orchestrator activity that hands both design and execution to the command the factory returns
 * for "Add Group Member"; the base class builds the contexts it receives.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    /// <summary>
    /// ShowFilters is on, so runbook authors can filter this activity's published data.
    /// </summary>
    [Activity(@"Add Group Member", ShowInputs = true, ShowFilters = true)]
    public class AddGroupMember : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var command = CommandFactory.CreateCommand("Add Group Member");
            command.Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Add Group Member");
            command.Execute(ctx);
        }
    }
}
