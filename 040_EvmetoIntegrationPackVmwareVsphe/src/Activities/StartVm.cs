/*
 * Defines the "Start VM" activity, which only delegates. Each design and each run builds the
 * "Start VM" command through CommandFactory, with no sub-option, and passes it the context.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Start VM")]
    public class StartVm : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            CommandFactory
                .CreateCommand("Start VM", null)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            CommandFactory
                .CreateCommand("Start VM", null)
                .Execute(ctx);
        }
    }
}
