using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    /// <summary>
    /// Command handler for performing the 'Update VM Hard Disk' action. 
    /// This command handles the design and execute phase of that action
    /// </summary>
    public class UpdateVmDiskDriveCmd : ActivityCmdBase
    {
        /// <summary>
        /// Designs the inputs and output for this command
        /// </summary>
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            // Without a key, UpdateVmDiskDrive is left to choose which disk to resize.
            ctx.DesignInput("Disk Drive Key").AsInt32().NotRequired();
            // Declared as Int64 so sizes beyond the Int32 range of megabytes fit.
            ctx.DesignInput("Disk Size (MB)").AsInt64().NotRequired();
        }

        /// <summary>
        /// Executes the runtime phase of this command
        /// </summary>
        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmInfo = new UpdateVmInfo(ctx["VM (MOR)"].AsString());
            // The size is designed as optional, so it is only read when supplied.
            if (ctx.ContainsInput("Disk Size (MB)"))
            {
                vmInfo.DiskDriveInfo.DiskSizeMb = ctx["Disk Size (MB)"].AsInt64();
            }

            if (ctx.ContainsInput("Disk Drive Key"))
            {
                vmInfo.DiskDriveInfo.DeviceKey = ctx["Disk Drive Key"].AsInt32();
            }

            ctx.VmDomain.UpdateVmDiskDrive(vmInfo);

            return NullPublisher;
        }

        /// <summary>
        /// Validates the inputs in design mode
        /// </summary>
        protected override void Validate(IExecuteContext ctx)
        {
            this.ValidateRequiredInput("VM (MOR)", ctx);
            if (ctx.ContainsInput("Disk Drive Key"))
            {
                this.ValidateRequiredInput("Disk Drive Key", ctx);
            }
            if (ctx.ContainsInput("Disk Size (MB)"))
            {
                this.ValidateRequiredInput("Disk Size (MB)", ctx);
            }
        }
    }
}
