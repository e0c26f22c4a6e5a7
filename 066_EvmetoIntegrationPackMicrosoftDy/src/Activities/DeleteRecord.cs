/*
 * Orchestrator "Delete Record" activity with filters hidden; design and execution both forward to
 * a new command that CommandFactory builds under the same name, where all behavior lives.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    [Activity("Delete Record", ShowFilters = false)]
    public class DeleteRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Delete Record").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Delete Record").Execute(ctx);
        }
    }
}
