/*
 * Turns the choices made in the add-device designer into a concrete command call. It reads the
 * "Device Type" property and, for CD/DVD drives, the "CD/DVD Drive Type" property. It then selects
 * one parameter set and maps each form parameter to the command parameter of the same name. Values
 * the user doesn't type, DeviceType and CdDriveType, are passed as constants matching the
 * selection. An unrecognized device or drive type falls through its switch, so no parameter set is
 * chosen.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using System;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class AddVsphereVmDeviceFinalizer : VsphereActivityFinalizer
    {
        public AddVsphereVmDeviceFinalizer(IFinalizeContext context, IVsphereProvider provider)
                : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // These labels must match the designer's switch; a mismatch leaves the activity
            // without a parameter set.
            switch (GetPropertyValue("Device Type"))
            {
                case "CD/DVD Drive":
                    FinalizeCdDrive();
                    break;

                case "Hard Disk":
                    FinalizeHardDisk();
                    break;

                case "Network Adapter":
                    FinalizeNetworkAdapter();
                    break;
            }
        }

        private void FinalizeCdDrive()
        {
            switch (GetPropertyValue("CD/DVD Drive Type"))
            {
                case "Client Device":
                    FinalizeCdDriveClient();
                    break;
                case "Host Device":
                    FinalizeCdDriveHost();
                    break;
                case "Datastore ISO File":
                    FinalizeCdDriveIso();
                    break;
            }
        }

        /// <summary>
        /// The client-device set carries no drive path or power-on flag, matching the designer,
        /// which declares neither for Client Device.
        /// </summary>
        private void FinalizeCdDriveClient()
        {
            Context.UseParameterSet("CdDriveClientDevice")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceType").ToConstantValue("CD/DVD Drive")
                .SetParameter("CdDriveType").ToConstantValue("Client Device");
        }

        private void FinalizeCdDriveHost()
        {
            Context.UseParameterSet("CdDriveHostDevice")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceType").ToConstantValue("CD/DVD Drive")
                .SetParameter("CdDriveType").ToConstantValue("Host Device")
                .SetParameter("HostDevicePath").ToParameter("HostDevicePath")
                .SetParameter("ConnectAtPowerOn").ToParameter("ConnectAtPowerOn");
        }

        /// <summary>
        /// IsoDatastoreId is mapped here even though the designer does not mark it mandatory.
        /// </summary>
        private void FinalizeCdDriveIso()
        {
            Context.UseParameterSet("CdDriveDatastoreIso")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceType").ToConstantValue("CD/DVD Drive")
                .SetParameter("CdDriveType").ToConstantValue("Datastore ISO File")
                .SetParameter("IsoFilePath").ToParameter("IsoFilePath")
                .SetParameter("ConnectAtPowerOn").ToParameter("ConnectAtPowerOn")
                .SetParameter("IsoDatastoreId").ToParameter("IsoDatastoreId");
        }

        private void FinalizeHardDisk()
        {
            // DiskSizeMb arrives as a long, and DiskProvision as one of the designer's provision
            // options.
            Context.UseParameterSet("HardDisk")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceType").ToConstantValue("Hard Disk")
                .SetParameter("DiskSizeMb").ToParameter("DiskSizeMb")
                .SetParameter("DiskProvision").ToParameter("DiskProvision");
        }

        private void FinalizeNetworkAdapter()
        {
            // NetworkAdapterType is constrained to the designer's adapter options;
            // ConnectAtPowerOn is the only optional parameter here.
            Context.UseParameterSet("NetworkAdapter")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceType").ToConstantValue("Network Adapter")
                .SetParameter("NetworkAdapterType").ToParameter("NetworkAdapterType")
                .SetParameter("ConnectAtPowerOn").ToParameter("ConnectAtPowerOn")
                .SetParameter("NetworkId").ToParameter("NetworkId");
        }
    }
}
