/*
 * Orchestrator activity that forwards both design and execution to the factory command named
 * "Remove Group Member", with contexts supplied by the base class.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Activities
{
    /// <summary>
    /// ShowFilters is on here, as for the other group-membership activities.
    /// </summary>
    [Activity(@"Remove Group Member", ShowInputs = true, ShowFilters = true)]
    public class RemoveGroupMember : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            var command = CommandFactory.CreateCommand("Remove Group Member");
            command.Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            var command = CommandFactory.CreateCommand("Remove Group Member");
            command.Execute(ctx);
        }
    }
}
