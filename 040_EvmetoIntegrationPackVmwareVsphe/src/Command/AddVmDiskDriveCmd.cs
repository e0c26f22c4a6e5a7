/*
 * Adds a virtual disk to a virtual machine. The VM MOR, a size of at least 1 MB and a provisioning
 * choice are validated, then passed to the VM domain in an AddVmDeviceInfo, and nothing is
 * published.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Strings = Evmeto.IntegrationPack.Vmware.Vsphere.Strings;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class AddVmDiskDriveCmd : ActivityCmdBase
    {
        /// <summary>
        /// 20 * 1024 = 20480 MB, used as the design-time default size.
        /// </summary>
        private const long DefaultDiskSizeMb = 20 * 1024;

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();
            ctx.DesignInput("Disk Size (MB)").AsInt64().WithDefaultValue(DefaultDiskSizeMb);
            // The default is one of the listed provisioning options, so Validate's required check
            // passes unless the user clears it.
            ctx.DesignInput("Disk Provisioning").AsString().WithListBrowser(Strings.DiskProvisionOptions.List).WithDefaultValue("Thick Provision Lazy Zeroed");
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var addVmDeviceInfo = new AddVmDeviceInfo(ctx["VM (MOR)"].AsString());

            addVmDeviceInfo.DiskDriveInfo.DiskSizeMb = ctx["Disk Size (MB)"].AsInt64();
            addVmDeviceInfo.DiskDriveInfo.DiskProvisioning = ctx["Disk Provisioning"].AsString();
            
            ctx.VmDomain.AddVmDevice(addVmDeviceInfo);
            return NullPublisher;
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM (MOR)", ctx);
            // Sizes below 1 are rejected, so 0 or a negative size throws before DoExecute runs.
            ValidateMinValue("Disk Size (MB)", ctx, 1);
            ValidateRequiredInput("Disk Provisioning", ctx);
        }
    }
}
