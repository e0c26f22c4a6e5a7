/*
 * Builds the design-time form for adding a device to a VM. A "Device Type" discovery picks the
 * device, and the chosen value decides which parameters the form declares. DesignActivity records
 * the device type first. For CD/DVD drives it then adds a second discovery for the drive type
 * before declaring the drive parameters, because those parameters depend on that selection. Each
 * branch declares its own Connection and VmId parameters, and every path ends by declaring an int
 * output, even when the device type matches no case. The parameter names here must match the names
 * the paired finalizer maps into parameter sets.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using Evmeto.Vmware.Vsphere.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class AddVsphereVmDeviceDesigner : VsphereActivityDesigner
    {
        /// <summary>
        /// Option lists for the discoveries and the list-valued parameters. The first entry of
        /// DeviceTypes is the default device type, and the first CD drive type, or null for an
        /// empty list, is the default drive type.
        /// </summary>
        private static readonly IList<string> DeviceTypes = Strings.DeviceTypeOptions.List1;
        private static readonly IList<string> CdDriveTypes = Strings.CdDriveTypeOptions.List;
        private static readonly IList<string> DiskProvisions = Strings.DiskProvisionOptions.List;
        private static readonly IList<string> NetworkAdapterTypes = Strings.NetworkAdapterTypeOptions.List;

        public AddVsphereVmDeviceDesigner(IDesignContext context, IVsphereProvider provider)
                : base(context, provider)
        {
        }


        public override void DesignActivity()
        {
            // A device type outside the three cases adds no parameters, only the output.
            switch (DesignDeviceType())
            {
                case "Network Adapter":
                    DesignNetworkAdapterParameters();
                    break;
                case "Hard Disk":
                    DesignHardDiskParameters();
                    break;
                case "CD/DVD Drive":
                    // The drive-type discovery is added before DesignCdDriveParameters so the form
                    // shows the selection those parameters are built from.
                    DesignCdDriveTypeDiscovery();
                    DesignCdDriveParameters();
                    break;
            }

            DesignOutputs();
        }

        private string DesignDeviceType()
        {
            // Uses the user's current selection, falling back to the first listed type on a fresh
            // design; First throws if the list is empty.
            string value = Context.GetSelectionOrDefault("Device Type", DeviceTypes.First());

            Context.AddDiscovery("Device Type")
                .WithOptions(DeviceTypes)
                .WithValue(value);

            return value;
        }

        private string DesignCdDriveTypeDiscovery()
        {
            string value = Context.GetSelectionOrDefault("CD/DVD Drive Type", "Device Type", CdDriveTypes.FirstOrDefault());

            Context.AddDiscovery("CD/DVD Drive Type")
                .WithOptions(CdDriveTypes)
                .WithValue(value);

            return value;
        }

        private void DesignCdDriveParameters()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();

            // Reads the selection again rather than taking the discovery's return value, so both
            // calls must use the same keys and default for the parameters to match what the
            // discovery shows. Example: "Host Device" yields HostDevicePath plus ConnectAtPowerOn,
            // while "Client Device" yields only Connection and VmId.
            string cdDriveType = Context.GetSelectionOrDefault("CD/DVD Drive Type", "Device Type", CdDriveTypes.FirstOrDefault());
            if (cdDriveType == "Datastore ISO File")
            {
                Context.AddParameter("IsoFilePath").WithDisplayName("ISO File Path").WithDataType(typeof(string)).IsMandatory();
                // The datastore ID is declared without IsMandatory, unlike the ISO path.
                Context.AddParameter("IsoDatastoreId").WithDisplayName("ISO Datastore ID").WithDataType(typeof(string));
            }
            if (cdDriveType == "Host Device")
            {
                Context.AddParameter("HostDevicePath").WithDisplayName("Host Device Path").WithDataType(typeof(string)).IsMandatory();
            }

            // Every drive type except Client Device gets the power-on flag, including values
            // outside the three listed types.
            if (cdDriveType != "Client Device")
            {
                Context.AddParameter("ConnectAtPowerOn").WithDisplayName("Connect At Power On").WithDataType(typeof(bool));
            }
        }

        private void DesignHardDiskParameters()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("DiskSizeMb").WithDisplayName("Disk Size (MB)").WithDataType(typeof(long)).IsMandatory();
            // DiskProvision is offered only as one of the DiskProvisions options.
            Context.AddParameter("DiskProvision").WithDisplayName("Disk Provision").WithDataType(typeof(string)).WithOptions(DiskProvisions).IsMandatory();
        }

        private void DesignNetworkAdapterParameters()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            Context.AddParameter("VmId").WithDisplayName("VM ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("NetworkId").WithDisplayName("Network ID").WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("NetworkAdapterType").WithDisplayName("Network Adapter Type").WithOptions(NetworkAdapterTypes).WithDataType(typeof(string)).IsMandatory();
            Context.AddParameter("ConnectAtPowerOn").WithDisplayName("Connect At Power On").WithDataType(typeof(bool));
        }

        private void DesignOutputs()
        {
            // The activity's result is declared as an int for every device type.
            Context.AddOutputType(typeof(int));
        }
    }
}
