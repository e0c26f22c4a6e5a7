/*
 * Designs the activity that reads devices of one VM: mandatory Connection and VM ID parameters,
 * then a Device Type discovery whose value chooses which field set becomes the outputs.
 * GetVsphereVmDeviceFinalizer later reads the same discovery name to fix DeviceType as a constant.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using Evmeto.Vmware.Vsphere.Exceptions;
using Evmeto.Vmware.Vsphere.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereVmDeviceDesigner : VsphereActivityDesigner
    {
        public GetVsphereVmDeviceDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        /// <summary>
        /// Uses List2 of DeviceTypeOptions. The switch accepts only "Hard Disk" and "All Devices",
        /// so any other entry in this list throws InvalidOption when selected.
        /// </summary>
        private static readonly IList<string> DeviceTypes = Strings.DeviceTypeOptions.List2;

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();

            string deviceType = DesignDeviceType();

            switch (deviceType)
            {
                case "Hard Disk":
                    // Each device type maps to its own field set, and both branches pass false.
                    DesignOutputs(vSphereObject.VmHardDisk.Fields, false);
                    break;

                case "All Devices":
                    DesignOutputs(vSphereObject.VmDevice.Fields, false);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Device Type", deviceType);
            }
        }

        private string DesignDeviceType()
        {
            // Falls back to the first DeviceTypes entry when nothing is selected, and First()
            // throws on an empty list.
            string deviceType = Context.GetSelectionOrDefault("Device Type", DeviceTypes.First());

            Context.AddDiscovery("Device Type")
                .WithOptions(DeviceTypes)
                .WithValue(deviceType);

            return deviceType;
        }
    }
}
