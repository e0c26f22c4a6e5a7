/*
 * Defines the "Create VM" activity as a thin shell. Design and Execute each ask CommandFactory for
 * the "Create VM" command and pass it the context, with null as the sub-option because this
 * activity has none.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Create VM")]
    public class CreateVm : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory
                .CreateCommand("Create VM", null)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory
                .CreateCommand("Create VM", null)
                .Execute(ctx);
        }
    }
}
