/*
 * Orchestrator activity "Add Alert Note". Design and Execute each ask CommandFactory for the
 * command under that same name and pass it the context that ActivityBase builds after its license,
 * configuration and resolver handling.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [Activity("Add Alert Note")]
    public class AddAlertNote : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Add Alert Note").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Add Alert Note").Execute(ctx);
        }
    }
}
