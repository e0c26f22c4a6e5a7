/*
 * Turns the selections made at design time into the parameter set and argument mapping of the
 * command the activity runs. FinalizeActivity reads "Set", and for CD/DVD drives also "CD/DVD
 * Drive Type", then calls one method that picks a named parameter set and wires each argument.
 * ToParameter passes through the activity parameter of the given name, so these names must match
 * what the designer declares. ToConstantValue instead fixes SetType and CdDriveType to the chosen
 * option string. A branch runs only when its case string equals the designer's option string.
 */
using Evmeto.IntegrationModule.Discovery;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class SetVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public SetVsphereVmFinalizer(IFinalizeContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // Chosen before the switch, so a Set value matching no case still leaves the
            // VmProperties set in place; each branch then calls UseParameterSet again with its own
            // set name.
            Context.UseParameterSet("VmProperties");
            var setType = GetPropertyValue("Set");
            switch (setType)
            {
                case "CD/DVD Drive":
                    FinalizeCdDvdDrive();
                    break;
                case "CPU":
                    FinalizeCpu();
                    break;
                case "Hard Disk":
                    FinalizeHardDisk();
                    break;
                case "Memory":
                    FinalizeMemory();
                    break;
                case "Network Adapter":
                    FinalizeNetworkAdapter();
                    break;
                case "VM Properties":
                    FinalizeVmProperties();
                    break;
            }
        }

        private void FinalizeCdDvdDrive()
        {
            // Reached only when Set is "CD/DVD Drive"; a drive type matching no case adds no
            // mapping beyond the set chosen earlier.
            var driveType = GetPropertyValue("CD/DVD Drive Type");

            switch (driveType)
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
        /// This mapping has no ConnectAtPowerOn, matching the designer, which omits that parameter
        /// for "Client Device".
        /// </summary>
        private void FinalizeCdDriveClient()
        {
            Context.UseParameterSet("CdDriveClientDevice")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceKey").ToParameter("DeviceKey")
                .SetParameter("SetType").ToConstantValue("CD/DVD Drive")
                .SetParameter("CdDriveType").ToConstantValue("Client Device");
        }

        /// <summary>
        /// Passes ConnectAtPowerOn and DeviceKey, both optional in the designer, along with the
        /// mandatory HostDevicePath.
        /// </summary>
        private void FinalizeCdDriveHost()
        {
            Context.UseParameterSet("CdDriveHostDevice")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("ConnectAtPowerOn").ToParameter("ConnectAtPowerOn")
                .SetParameter("DeviceKey").ToParameter("DeviceKey")
                .SetParameter("SetType").ToConstantValue("CD/DVD Drive")
                .SetParameter("CdDriveType").ToConstantValue("Host Device")
                .SetParameter("HostDevicePath").ToParameter("HostDevicePath");
        }

        /// <summary>
        /// Passes both ISO arguments, though only IsoFilePath is mandatory in the designer.
        /// </summary>
        private void FinalizeCdDriveIso()
        {
            Context.UseParameterSet("CdDriveDatastoreIso")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("ConnectAtPowerOn").ToParameter("ConnectAtPowerOn")
                .SetParameter("DeviceKey").ToParameter("DeviceKey")
                .SetParameter("SetType").ToConstantValue("CD/DVD Drive")
                .SetParameter("CdDriveType").ToConstantValue("Datastore ISO File")
                .SetParameter("IsoDatastoreId").ToParameter("IsoDatastoreId")
                .SetParameter("IsoFilePath").ToParameter("IsoFilePath");
        }

        /// <summary>
        /// SetType is fixed to "CPU", while both core counts come from optional activity
        /// parameters.
        /// </summary>
        private void FinalizeCpu()
        {
            Context.UseParameterSet("CPU")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("SetType").ToConstantValue("CPU")
                .SetParameter("CoresPerSocket").ToParameter("CoresPerSocket")
                .SetParameter("TotalCores").ToParameter("TotalCores");
        }

        private void FinalizeHardDisk()
        {
            Context.UseParameterSet("HardDisk")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("DeviceKey").ToParameter("DeviceKey")
                .SetParameter("SetType").ToConstantValue("Hard Disk")
                .SetParameter("DiskSizeMb").ToParameter("DiskSizeMb");
        }

        private void FinalizeMemory()
        {
            Context.UseParameterSet("Memory")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("SetType").ToConstantValue("Memory")
                .SetParameter("MemoryMb").ToParameter("MemoryMb");
        }

        /// <summary>
        /// Maps the network adapter parameters the designer declares, plus the fixed SetType.
        /// </summary>
        private void FinalizeNetworkAdapter()
        {
            Context.UseParameterSet("NetworkAdapter")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("ConnectAtPowerOn").ToParameter("ConnectAtPowerOn")
                .SetParameter("DeviceKey").ToParameter("DeviceKey")
                .SetParameter("SetType").ToConstantValue("Network Adapter")
                .SetParameter("NetworkId").ToParameter("NetworkId");
        }

        /// <summary>
        /// Uses the same set name as the default chosen in FinalizeActivity, with SetType fixed to
        /// "VM Properties".
        /// </summary>
        private void FinalizeVmProperties()
        {
            Context.UseParameterSet("VmProperties")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("SetType").ToConstantValue("VM Properties")
                .SetParameter("Description").ToParameter("Description")
                .SetParameter("GuestOsId").ToParameter("GuestOsId")
                .SetParameter("VmName").ToParameter("VmName");
        }
    }
}
