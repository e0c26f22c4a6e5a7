/*
 * Orchestrator "Get Attachment" activity with filters hidden; design and execution both forward to
 * a new command that CommandFactory builds under the same name, so all behavior lives there.
 */
using Evmeto.IntegrationPack.Microsoft.Dynamics.Command;
using Evmeto.IntegrationPack.Microsoft.Dynamics.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Activities
{
    [Activity("Get Attachment", ShowFilters = false)]
    public class GetAttachment : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Get Attachment").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Get Attachment").Execute(ctx);
        }
    }
}
