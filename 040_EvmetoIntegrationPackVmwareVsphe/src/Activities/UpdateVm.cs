/*
 * Exposes "Update VM" as an activity in which the update kind picked in the designer decides which
 * command declares the inputs and runs.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

using Evmeto.IntegrationPack.Vmware.Vsphere.Command;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Update VM")]
    public class UpdateVm : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // WithRedesign lets a change of update kind trigger Redesign, so the inputs follow the
            // selected command.
            ctx.DesignInput("Update")
                .AsString()
                .WithListBrowser(Strings.UpdateVmTypeOptions.List)
                .WithDefaultValue("VM Properties")
                .WithRedesign();

            // Uses "VM Properties" while the input is not yet present, which matches the declared
            // default.
            var command = ctx.ContainsInput("Update") ? ctx["Update"].AsString() : "VM Properties";

            CommandFactory
                .CreateCommand("Update VM", command)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            var command = ctx["Update"].AsString();

            CommandFactory
                .CreateCommand("Update VM", command)
                .Execute(ctx);
        }
    }
}
