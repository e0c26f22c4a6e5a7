/*
 * Defines the "Delete VM" activity, which has no logic of its own. A new command is created from
 * CommandFactory for each design and each run, with null as the sub-option.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Delete VM")]
    public class DeleteVm : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory
                .CreateCommand("Delete VM", null)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory
                .CreateCommand("Delete VM", null)
                .Execute(ctx);
        }
    }
}
