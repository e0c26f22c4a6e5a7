/*
 * Defines the "Create VM From Template" activity. Design and Execute both fetch the matching
 * command from CommandFactory with a null sub-option and hand it the context, so all inputs and
 * work live in that command.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Create VM From Template")]
    public class CreateVmFromTemplate : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory
                .CreateCommand("Create VM From Template", null)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory
                .CreateCommand("Create VM From Template", null)
                .Execute(ctx);
        }
    }
}
