/*
 * Defines the "Move VM" activity. The inputs it shows and its run-time work both come from the
 * "Move VM" command, which is created anew with a null sub-option each time.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Move VM")]
    public class MoveVm : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory
                .CreateCommand("Move VM", null)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory
                .CreateCommand("Move VM", null)
                .Execute(ctx);
        }
    }
}
