/*
 * Orchestrator "Create Record" activity with filters hidden; design and execution both forward to
 * a new command that CommandFactory builds under the same name, where all behavior lives.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    [Activity("Create Record", ShowFilters = false)]
    public class CreateRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Create Record").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Create Record").Execute(ctx);
        }
    }
}
