/*
 * Orchestrator activity "Release Alert Ownership". Design and Execute each ask CommandFactory for
 * the command of that name and run it on the context that ActivityBase prepares.
 */
using Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity
{
    [Activity("Release Alert Ownership")]
    public class ReleaseAlertOwner : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory.CreateCommand("Release Alert Ownership").Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory.CreateCommand("Release Alert Ownership").Execute(ctx);
        }
    }
}
