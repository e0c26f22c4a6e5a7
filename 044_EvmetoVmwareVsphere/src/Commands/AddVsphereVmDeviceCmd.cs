/*
 * A PowerShell cmdlet that adds a hard disk, network adapter or CD/DVD drive to a VM. AddDevice
 * picks a branch from the DeviceType text. Each branch checks its parameters, fills its own
 * section of an AddVmDeviceInfo built from VmId, and passes it to AddVmDevice. AddVmDevice records
 * the VM's device keys, adds the device, then writes every key that was not there before.
 */
using System;
using System.Management.Automation;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common.vSphereObject;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// With no set-specific parameters, binding falls back to the "HardDisk" set; the objects
    /// written are device keys.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "VsphereVmDevice", DefaultParameterSetName = "HardDisk")]
    [OutputType(typeof(int))]
    public class AddVsphereVmDeviceCmd : VsphereCmdBase
    {
        /// <summary>
        /// The value must exactly match "Hard Disk", "Network Adapter" or "CD/DVD Drive", whatever
        /// parameter set was bound. For example, "Hard Disk" given with the NetworkAdapter
        /// parameters leaves DiskSizeMb at 0, so ValidateHardDisk rejects it.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "HardDisk")]
        [Parameter(Mandatory = true, ParameterSetName = "NetworkAdapter")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveDatastoreIso")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveClientDevice")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveHostDevice")]
        [ValidateNotNullOrEmpty]
        public string DeviceType { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "HardDisk")]
        [Parameter(Mandatory = true, ParameterSetName = "NetworkAdapter")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveDatastoreIso")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveClientDevice")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveHostDevice")]
        [ValidateNotNullOrEmpty]
        public string VmId { get; set; }

        // Network Adapter and CD drive params
        [Parameter(Mandatory = false, ParameterSetName = "NetworkAdapter")]
        [Parameter(Mandatory = false, ParameterSetName = "CdDriveDatastoreIso")]
        [Parameter(Mandatory = false, ParameterSetName = "CdDriveHostDevice")]
        public bool ConnectAtPowerOn { get; set; }

        // Hard Disk params
        [Parameter(Mandatory = true, ParameterSetName = "HardDisk")]
        [ValidateNotNullOrEmpty]
        public long DiskSizeMb { get; set; }

        /// <summary>
        /// Passed through as text to DiskProvisioning, with no check beyond being non-empty.
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "HardDisk")]
        [ValidateNotNullOrEmpty]
        public string DiskProvision { get; set; }

        // Network adapter params
        [Parameter(Mandatory = true, ParameterSetName = "NetworkAdapter")]
        [ValidateNotNullOrEmpty]
        public string NetworkId { get; set; }

        [Parameter(Mandatory = true, ParameterSetName = "NetworkAdapter")]
        [ValidateNotNullOrEmpty]
        public string NetworkAdapterType { get; set; }

        // CD Drive params
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveDatastoreIso")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveClientDevice")]
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveHostDevice")]
        [ValidateNotNullOrEmpty]
        public string CdDriveType { get; set; }

        /// <summary>
        /// Has no binding-time emptiness check; ValidateCdDrive requires it only when CdDriveType
        /// is "Datastore ISO File".
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveDatastoreIso")]
        public string IsoFilePath { get; set; }

        /// <summary>
        /// Optional and copied as-is, so it stays null when not supplied.
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "CdDriveDatastoreIso")]
        public string IsoDatastoreId { get; set; }

        /// <summary>
        /// Required by ValidateCdDrive only when CdDriveType is "Host Device".
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "CdDriveHostDevice")]
        public string HostDevicePath { get; set; }

        protected override void ProcessCmd()
        {
            AddDevice();
        }

        private void AddDevice()
        {
            switch (DeviceType)
            {
                case "Hard Disk":
                    AddHardDisk();
                    break;
                case "Network Adapter":
                    AddNetworkAdapter();
                    break;
                case "CD/DVD Drive":
                    AddCdDrive();
                    break;
                default:
                    // The string switch compares case-sensitively, so "hard disk" lands here and
                    // throws.
                    throw new ArgumentException($"Invalid device type '{DeviceType}'");
            }
        }

        private void AddHardDisk()
        {
            ValidateHardDisk();

            // Only the disk section is filled; the nic and CD/DVD sections are left as
            // constructed.
            var diskInfo = new AddVmDeviceInfo(VmId);
            diskInfo.DiskDriveInfo.DiskSizeMb = DiskSizeMb;
            diskInfo.DiskDriveInfo.DiskProvisioning = DiskProvision;

            AddVmDevice(diskInfo);
        }

        private void AddNetworkAdapter()
        {
            ValidateNetworkAdapter();

            var nicInfo = new AddVmDeviceInfo(VmId);
            nicInfo.NicInfo.NetworkMor = NetworkId;
            nicInfo.NicInfo.NicType = NetworkAdapterType;
            nicInfo.NicInfo.ConnectAtPowerOn = ConnectAtPowerOn;

            AddVmDevice(nicInfo);
        }

        private void AddCdDrive()
        {
            ValidateCdDrive();

            var deviceInfo = new AddVmDeviceInfo(VmId);
            // All CD fields are copied whatever the drive type, so parameters outside the bound
            // set stay null.
            deviceInfo.CdDvdDriveInfo.DriveType = CdDriveType;
            deviceInfo.CdDvdDriveInfo.IsoDatastoreMor = IsoDatastoreId;
            deviceInfo.CdDvdDriveInfo.IsoFilePath = IsoFilePath;
            deviceInfo.CdDvdDriveInfo.HostDevicePath = HostDevicePath;
            deviceInfo.CdDvdDriveInfo.ConnectAtPowerOn = ConnectAtPowerOn;

            AddVmDevice(deviceInfo);
        }

        private void ValidateHardDisk()
        {
            ValidateRequiredParameter(nameof(VmId), VmId);
            // Zero or negative sizes are rejected here, before any service call.
            ValidateMinValue(nameof(DiskSizeMb), DiskSizeMb, 1);
            ValidateRequiredParameter(nameof(DiskProvision), DiskProvision);
        }

        private void ValidateNetworkAdapter()
        {
            ValidateRequiredParameter(nameof(VmId), VmId);
            ValidateRequiredParameter(nameof(NetworkId), NetworkId);
            ValidateRequiredParameter(nameof(NetworkAdapterType), NetworkAdapterType);
        }

        private void ValidateCdDrive()
        {
            ValidateRequiredParameter(nameof(VmId), VmId);
            ValidateRequiredParameter(nameof(CdDriveType), CdDriveType);

            // Only these two exact values add a path check; any other CdDriveType, including a
            // client device, needs only VmId and CdDriveType.
            if (CdDriveType == "Datastore ISO File") ValidateRequiredParameter(nameof(IsoFilePath), IsoFilePath);
            if (CdDriveType == "Host Device") ValidateRequiredParameter(nameof(HostDevicePath), HostDevicePath);
        }

        private void AddVmDevice(AddVmDeviceInfo deviceInfo)
        {
            // One service instance serves the before query, the add and the after query, and is
            // disposed once all three finish.
            using (var service = new VsphereService(ServiceConfig))
            {
                var vmRef = MoRef.VmRef(deviceInfo.VmMor);
                // ToList captures the keys now, before the add, so the comparison below sees the
                // device set as it was beforehand.
                var deviceKeys = service.Vm.GetVmDevices(vmRef).Select(d => d.Key).ToList();

                service.Vm.AddVmDevice(deviceInfo);

                // Note that this only returns the key of the newly added device, where possible. Ideally we'd return the object
                // or manually generate the FieldDefinitions for each device type and then build an appropriate
                // PSObject, but for now this is sufficient for filtering modified objects
                var newKeys = service.Vm.GetVmDevices(vmRef).Select(d => d.Key);
                // Example: keys {2000, 4000} before and {2000, 4000, 4001} after write only 4001.
                // If the add yields no new key, nothing is written; devices added by anyone else
                // in between are written too.
                foreach (var key in newKeys)
                {
                    if (!deviceKeys.Contains(key)) WriteObject(key);
                }
            }
        }
    }
}
