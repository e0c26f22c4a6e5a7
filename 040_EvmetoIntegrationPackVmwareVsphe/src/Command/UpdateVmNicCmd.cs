using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Update VM Network Adapter' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class UpdateVmNicCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            ctx.DesignInput("Network (MOR)").AsString().NotRequired();
            // Without a key, UpdateVmNic is left to choose which adapter to change.
            ctx.DesignInput("NIC Key").AsInt32().NotRequired();
            ctx.DesignInput("Connect at Power On").AsBool().WithBoolBrowser().WithDefaultValue(true).NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            // Read without a ContainsInput check even though the network is designed as optional.
            var networkMor = ctx["Network (MOR)"].AsString();

            var vmInfo = new UpdateVmInfo(vmMor);
            vmInfo.NicInfo.NetworkMor = networkMor;

            // Left untouched when absent, so the adapter's existing setting is not overwritten by
            // the designed default.
            if (ctx.ContainsInput("Connect at Power On"))
            {
                vmInfo.NicInfo.ConnectAtPowerOn = ctx["Connect at Power On"].AsBoolean();
            }

            if (ctx.ContainsInput("NIC Key"))
            {
                vmInfo.NicInfo.DeviceKey = ctx["NIC Key"].AsInt32();
            }

            ctx.VmDomain.UpdateVmNic(vmInfo);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            if (ctx.ContainsInput("Network (MOR)"))
            {
                this.ValidateRequiredInput("Network (MOR)", ctx);
            }
            if (ctx.ContainsInput("NIC Key"))
            {
                this.ValidateRequiredInput("NIC Key", ctx);
            }
            if (ctx.ContainsInput("Connect at Power On"))
            {
                this.ValidateRequiredInput("Connect at Power On", ctx);
            }
        }
    }
}
