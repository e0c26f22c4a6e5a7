/*
 * Exposes "Add VM Device" as an activity in which the device type picked in the designer selects
 * the command that designs and executes it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Add VM Device")]
    public class AddVmDevice : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // Marked WithRedesign so that changing the choice can trigger Redesign, which runs
            // this method again with the new value.
            ctx.DesignInput("Add VM Device")
                .AsString()
                .WithListBrowser(Strings.AddVmDeviceOptions.List)
                .WithDefaultValue("Disk Drive")
                .WithRedesign();

            // Falls back to "Disk Drive" while the input is not yet present, which matches the
            // default declared above.
            var command = ctx.ContainsInput("Add VM Device") ? ctx["Add VM Device"].AsString() : "Disk Drive";

            CommandFactory
                .CreateCommand("Add VM Device", command)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            var command = ctx["Add VM Device"].AsString();

            CommandFactory
                .CreateCommand("Add VM Device", command)
                .Execute(ctx);
        }
    }
}
