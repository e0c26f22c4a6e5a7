/*
 * Exposes "Get vSphere Object" as an activity in which the object type picked in the designer
 * selects the command that designs and executes it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Vmware.Vsphere.Command;

using Evmeto.IntegrationPack.Vmware.Vsphere.Context;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    [Activity("Get vSphere Object")]
    public class GetVsphereObject : ActivityBase
    {
        protected override void Design(IDesignContext ctx)
        {
            // WithRedesign lets a change of object type trigger Redesign, which runs this method
            // again so the inputs match the new type.
            ctx.DesignInput("Object Type")
                .AsString()
                .WithListBrowser(Strings.ObjectTypeOptions.List)
                .WithDefaultValue("Folder")
                .WithRedesign();

            // Uses "Folder" while the input is not yet present, which matches the declared
            // default.
            var command = ctx.ContainsInput("Object Type") ? ctx["Object Type"].AsString() : "Folder";

            CommandFactory
                .CreateCommand("Get vSphere Object", command)
                .Design(ctx);
        }

        protected override void Execute(IExecuteContext ctx)
        {
            var command = ctx["Object Type"].AsString();

            CommandFactory
                .CreateCommand("Get vSphere Object", command)
                .Execute(ctx);
        }
    }
}
