/*
 * Update Record activity that passes design and execution to a command CommandFactory builds for
 * "Update Record". Unlike the monitor, it builds a new command on every call and keeps none.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    [Activity("Update Record", ShowFilters = false)]
    public class UpdateRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Update Record").Design(ctx);
        }
        protected override void Execute(IExecuteContext ctx)
        {
             CommandFactory.CreateCommand("Update Record").Execute(ctx);
        }
    }
}
