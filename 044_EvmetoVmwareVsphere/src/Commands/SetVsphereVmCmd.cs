/*
 * Implements Set-VsphereVm, which changes one category of settings on a single vSphere VM and then
 * writes the VM ID to the pipeline. The bound parameter set only controls which parameters
 * PowerShell accepts. The change that is actually applied is chosen in SetVm from the SetType
 * string, which dispatches to one Set* method. Each Set* method fills only its own part of a new
 * UpdateVmInfo keyed by VmId and passes it to UpdateVm, which opens a VsphereService for that
 * single call. Validation and service errors propagate, so nothing is written when the update
 * fails.
 */
using System;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// When the supplied parameters fit more than one set, PowerShell resolves the call to the
    /// HardDisk set.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "VsphereVm", DefaultParameterSetName = "HardDisk")]
    [OutputType(typeof(string))]
    public class SetVsphereVmCmd : VsphereCmdBase
    {
        /// <summary>
        /// SetVm matches this against display strings such as "CD/DVD Drive" or "Hard Disk", not
        /// against the parameter set names, and any other value throws ArgumentException.
        /// </summary>
        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = true)]
        [Parameter(ParameterSetName = "CdDriveClientDevice", Mandatory = true)]
        [Parameter(ParameterSetName = "CdDriveHostDevice", Mandatory = true)]
        [Parameter(ParameterSetName = "CPU", Mandatory = true)]
        [Parameter(ParameterSetName = "HardDisk", Mandatory = true)]
        [Parameter(ParameterSetName = "Memory", Mandatory = true)]
        [Parameter(ParameterSetName = "NetworkAdapter", Mandatory = true)]
        [Parameter(ParameterSetName = "VmProperties", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string SetType { get; set; }

        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = true)]
        [Parameter(ParameterSetName = "CdDriveClientDevice", Mandatory = true)]
        [Parameter(ParameterSetName = "CdDriveHostDevice", Mandatory = true)]
        [Parameter(ParameterSetName = "CPU", Mandatory = true)]
        [Parameter(ParameterSetName = "HardDisk", Mandatory = true)]
        [Parameter(ParameterSetName = "Memory", Mandatory = true)]
        [Parameter(ParameterSetName = "NetworkAdapter", Mandatory = true)]
        [Parameter(ParameterSetName = "VmProperties", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string VmId { get; set; }

        #region Common parameters

        /// <summary>
        /// Nullable, so an omitted switch stays null and is copied as null into the CD drive or NIC
        /// part of the update.
        /// </summary>
        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = false)]
        [Parameter(ParameterSetName = "CdDriveHostDevice", Mandatory = false)]
        [Parameter(ParameterSetName = "NetworkAdapter", Mandatory = false)]
        public bool? ConnectAtPowerOn { get; set; }

        /// <summary>
        /// Nullable and shared by the CD drive, hard disk and NIC updates, each of which copies it
        /// unchanged.
        /// </summary>
        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = false)]
        [Parameter(ParameterSetName = "CdDriveClientDevice", Mandatory = false)]
        [Parameter(ParameterSetName = "CdDriveHostDevice", Mandatory = false)]
        [Parameter(ParameterSetName = "HardDisk", Mandatory = false)]
        [Parameter(ParameterSetName = "NetworkAdapter", Mandatory = false)]
        public int? DeviceKey { get; set; }

        #endregion

        #region CD/DVD drive type parameters

        /// <summary>
        /// ValidateCdDrive compares this against "Datastore ISO File" and "Host Device" to decide
        /// which path must also be present. Other values add no extra requirement.
        /// </summary>
        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = true)]
        [Parameter(ParameterSetName = "CdDriveClientDevice", Mandatory = true)]
        [Parameter(ParameterSetName = "CdDriveHostDevice", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string CdDriveType { get; set; }
        #endregion
        #region CD/DVD parameters

        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string IsoFilePath { get; set; }

        /// <summary>
        /// Optional; it is copied into IsoDatastoreMor and stays null when omitted.
        /// </summary>
        [Parameter(ParameterSetName = "CdDriveDatastoreIso", Mandatory = false)]
        public string IsoDatastoreId { get; set; }

        [Parameter(ParameterSetName = "CdDriveHostDevice", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string HostDevicePath { get; set; }
        #endregion
        #region CPU parameters

        /// <summary>
        /// A plain int, so an omitted value reaches UpdateVmInfo as 0. The same holds for
        /// TotalCores, DiskSizeMb and MemoryMb.
        /// </summary>
        [Parameter(ParameterSetName = "CPU", Mandatory = false)]
        public int CoresPerSocket { get; set; }

        [Parameter(ParameterSetName = "CPU", Mandatory = false)]
        public int TotalCores { get; set; }

        #endregion
        #region Hard Disk parameters

        [Parameter(ParameterSetName = "HardDisk", Mandatory = false)]
        public long DiskSizeMb { get; set; }

        #endregion
        #region Memory parameters

        [Parameter(ParameterSetName = "Memory", Mandatory = false)]
        public long MemoryMb { get; set; }

        #endregion
        #region Network Adapter parameters

        /// <summary>
        /// Copied into NicInfo.NetworkMor by SetNetworkAdapter.
        /// </summary>
        [Parameter(ParameterSetName = "NetworkAdapter", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string NetworkId { get; set; }

        #endregion
        #region VM name and system parameters

        /// <summary>
        /// All three VM property parameters are optional, and any that are omitted are passed as
        /// null.
        /// </summary>
        [Parameter(ParameterSetName = "VmProperties", Mandatory = false)]
        public string Description { get; set; }

        [Parameter(ParameterSetName = "VmProperties", Mandatory = false)]
        public string GuestOsId { get; set; }

        [Parameter(ParameterSetName = "VmProperties", Mandatory = false)]
        public string VmName { get; set; }

        #endregion

        /// <summary>
        /// VmId is written only after SetVm returns, so a thrown error produces no output.
        /// </summary>
        protected override void ProcessCmd()
        {
            SetVm();
            WriteObject(VmId);
        }

        private void SetVm()
        {
            // A base-class check that runs before the SetType dispatch.
            ValidateRequiredParameter("VmId", VmId);

            switch (SetType)
            {
                case "CD/DVD Drive":
                    SetCdDrive();
                    break;
                case "CPU":
                    SetCpu();
                    break;
                case "Hard Disk":
                    SetHardDisk();
                    break;
                case "Memory":
                    SetMemory();
                    break;
                case "Network Adapter":
                    SetNetworkAdapter();
                    break;
                case "VM Properties":
                    SetVmProperties();
                    break;
                default:
                    // Reached for any SetType outside the six handled strings, including a
                    // difference in case, because the string switch compares exactly.
                    throw new ArgumentException("Invalid set type '" + SetType + "'");
            }
        }

        /// <summary>
        /// Validation runs before the update object is built, so a missing path fails without
        /// opening a service.
        /// </summary>
        private void SetCdDrive()
        {
            ValidateCdDrive();

            // The nested initializer "CdDvdDriveInfo = { ... }" sets properties on the object that
            // the UpdateVmInfo constructor already holds instead of creating one, so this code
            // depends on that property being non-null. All CD fields are copied whatever the drive
            // type, and those not bound in the current set stay null.
            var updateVmInfo = new UpdateVmInfo(VmId)
                               {
                                   CdDvdDriveInfo =
                                   {
                                       DriveType = CdDriveType,
                                       IsoDatastoreMor = IsoDatastoreId,
                                       IsoFilePath = IsoFilePath,
                                       HostDevicePath = HostDevicePath,
                                       ConnectAtPowerOn = ConnectAtPowerOn,
                                       DeviceKey = DeviceKey
                                   }
                               };

            UpdateVm(updateVmInfo);
        }

        private void SetCpu()
        {
            // Both counts are always passed, including 0 for a parameter that was omitted.
            var updateVmInfo = new UpdateVmInfo(VmId)
            {
                TotalNumberOfCores = TotalCores,
                NumberOfCoresPerSocket = CoresPerSocket
            };

            UpdateVm(updateVmInfo);
        }

        private void SetHardDisk()
        {
            // Uses the same nested-initializer pattern as the CD drive, writing into the
            // DiskDriveInfo that already exists on UpdateVmInfo.
            var updateVmInfo = new UpdateVmInfo(VmId)
            {
                DiskDriveInfo =
                {
                    DiskSizeMb = DiskSizeMb,
                    DeviceKey = DeviceKey
                }
            };

            UpdateVm(updateVmInfo);
        }

        private void SetMemory()
        {
            var updateVmInfo = new UpdateVmInfo(VmId)
            {
                MemoryMb = MemoryMb
            };

            UpdateVm(updateVmInfo);
        }

        private void SetNetworkAdapter()
        {
            // Fills the NicInfo that already exists on UpdateVmInfo. NetworkId is mandatory in
            // this set, while the other two values may stay null.
            var updateVmInfo = new UpdateVmInfo(VmId)
            {
                NicInfo =
                {
                    NetworkMor = NetworkId,
                    ConnectAtPowerOn = ConnectAtPowerOn,
                    DeviceKey = DeviceKey
                }
            };

            UpdateVm(updateVmInfo);
        }

        private void SetVmProperties()
        {
            var updateVmInfo = new UpdateVmInfo(VmId)
            {
                VmName = VmName,
                Description = Description,
                GuestOsId = GuestOsId
            };

            UpdateVm(updateVmInfo);
        }

        /// <summary>
        /// Needed because SetType "CD/DVD Drive" can be given while a non-CD parameter set is
        /// bound, and in that case CdDriveType and the paths are not enforced by the attributes.
        /// For example, CdDriveType "Host Device" without HostDevicePath fails here.
        /// </summary>
        private void ValidateCdDrive()
        {
            ValidateRequiredParameter("CdDriveType", CdDriveType);
            if (CdDriveType == "Datastore ISO File")
            {
                ValidateRequiredParameter("IsoFilePath", IsoFilePath);
            }
            if (CdDriveType == "Host Device")
            {
                ValidateRequiredParameter("HostDevicePath", HostDevicePath);
            }
        }

        /// <summary>
        /// Opens a new service for each update and disposes of it through using, even when UpdateVm
        /// throws.
        /// </summary>
        private void UpdateVm(UpdateVmInfo updateVmInfo)
        {
            using (var service = new VsphereService(ServiceConfig, false))
            {
                service.Vm.UpdateVm(updateVmInfo);
            }
        }
    }
}
