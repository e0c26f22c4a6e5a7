using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Update VM Properties' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class UpdateVmPropertiesCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            // All three properties are optional; each is validated only when present.
            ctx.DesignInput("VM Name").AsString().NotRequired();
            ctx.DesignInput("Description").AsString().NotRequired();
            ctx.DesignInput("Guest OS ID").AsString().NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmInfo = new UpdateVmInfo(ctx["VM (MOR)"].AsString());
            // Read without ContainsInput checks, so unset properties reach UpdateVmProperties as
            // whatever the context yields for them.
            vmInfo.VmName      = ctx["VM Name"].AsString();
            vmInfo.Description = ctx["Description"].AsString();
            vmInfo.GuestOsId   = ctx["Guest OS ID"].AsString();

            ctx.VmDomain.UpdateVmProperties(vmInfo);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            if (ctx.ContainsInput("VM Name"))
            {
                this.ValidateRequiredInput("VM Name", ctx);
            }
            if (ctx.ContainsInput("Description"))
            {
                this.ValidateRequiredInput("Description", ctx);
            }
            if (ctx.ContainsInput("Guest OS ID"))
            {
                this.ValidateRequiredInput("Guest OS ID", ctx);
            }
        }
    }
}
