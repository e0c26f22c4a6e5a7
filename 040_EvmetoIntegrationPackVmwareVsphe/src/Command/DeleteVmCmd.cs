/*
 * Defines the "Delete VM" activity. It passes the VM MOR and the chosen delete type to
 * VmDomain.DeleteVm and publishes no data. Both inputs are required.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Delete or remove a virtual machine
    /// </summary>
    public class DeleteVmCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)")
                .AsString();

            // The default, "Remove from Inventory", must remain one of the entries in
            // Strings.DeleteTypeOptions.List.
            ctx.DesignInput("Delete Type")
                .AsString()
                .WithListBrowser(Strings.DeleteTypeOptions.List)
                .WithDefaultValue("Remove from Inventory");
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vm = ctx["VM (MOR)"].AsString();
            var deleteType = ctx["Delete Type"].AsString();

            ctx.VmDomain.DeleteVm(vm, deleteType);

            // Deletion produces no output, so the activity returns the base class's empty
            // publisher.
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM (MOR)", ctx);
            ValidateRequiredInput("Delete Type", ctx);
        }
    }
}
