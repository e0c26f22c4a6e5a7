/*
 * Orchestrator "Get Record" activity with filters shown; design and execution both forward to a
 * new command that CommandFactory builds under the same name, where all behavior lives.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    [Activity("Get Record", ShowFilters = true)]
    public class GetRecord : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Record").Design(ctx);
        }
        
        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Record").Execute(ctx);
        }
    }
}
