/*
 * Lists the devices of one virtual machine, with a Device Type choice that switches between all
 * devices and virtual disks only. The same choice drives both phases. DoDesign reads it back to
 * declare either VirtualDiskAd or DeviceAd correlated outputs. DoExecute uses it to pick
 * VirtualDiskPublisher or DevicePublisher and the matching domain call.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetVmDeviceCmd : ActivityCmdBase
    {
        /// <summary>
        /// Order matters here: the first entry, All, becomes the default. The constants are
        /// compile-time values, so declaring them below this initializer is fine.
        /// </summary>
        private static readonly IEnumerable<string> DeviceTypes = new List<string> {All, VirtualDisk};
        private const string DeviceType = "Device Type";
        private const string All = "All";
        private const string VirtualDisk = "VirtualDisk";

        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();

            ctx.DesignOutput("Count").AsNumber();

            var deviceTypesList = DeviceTypes.First();
            ctx.DesignInput(DeviceType)
                .AsString()
                .WithListBrowser(DeviceTypes)
                .WithDefaultValue(deviceTypesList)
                .WithRedesign();

            // When the input has no value yet, the default All is assumed, so a fresh activity
            // designs DeviceAd outputs.
            var deviceType = ctx.ContainsInput(DeviceType)
                ? ctx[DeviceType].AsString()
                : deviceTypesList;

            if (deviceType == VirtualDisk)
            {
                ctx.DesignCorrelatedOutputs(typeof(VirtualDiskAd));
                return;
            }

            ctx.DesignCorrelatedOutputs(typeof(DeviceAd));
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            var deviceType = ctx[DeviceType].AsString();

            // Only the exact, case-sensitive string VirtualDisk takes the disk path. All, or any
            // other value, falls through to the general device listing.
            if (deviceType == VirtualDisk)
            {
                var virtualDiskPublisher = new VirtualDiskPublisher();
                ctx.VsphereObjectDomain.GetVmVirtualDisk(vmMor, virtualDiskPublisher);
                return virtualDiskPublisher;
            }
            else
            {
                var pub = new DevicePublisher();
                ctx.VsphereObjectDomain.GetVmDevice(vmMor, pub);
                return pub;
            }
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM (MOR)", ctx);
        }
    }
}
