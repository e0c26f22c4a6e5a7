/*
 * Builds the vSphere VirtualMachineConfigSpec that creates a VM from a CreateVmInfo. The
 * constructor resolves the folder, resource pool, host, compute resource and datastore name once,
 * through the vSphere service. The spec itself is only assembled when the object is implicitly
 * converted to VirtualMachineConfigSpec, which runs MakeConfigSpec. That method gathers a NIC, a
 * SCSI controller and a disk on that controller from the device factories, and places the VM files
 * under the chosen datastore. A CD/DVD drive is added only when the compute resource reports an
 * IDE controller and client-device backing. Each conversion repeats the service queries for
 * devices and rewrites device keys on the supplied info object.
 */
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec
{
    public class CreateVmConfigSpec
    {
        /// <summary>
        /// The caller's info object is kept, not copied. CreateNicSpec and CreateDiskDriveSpec
        /// write device keys and flags into its nested NIC and disk info, so the caller sees those
        /// changes.
        /// </summary>
        private readonly CreateVmInfo _info;
        private readonly IVsphereService _vSphereSvc;

        #region Public Instance Properties

        public MoRef FolderRef { get; set; }

        public MoRef ResPoolRef { get; set; }

        public MoRef HostRef { get; set; }

        public MoRef ComputeResRef { get; set; }

        public string DatastoreName { get; set; }

        #endregion

        public CreateVmConfigSpec(CreateVmInfo info, IVsphereService service)
        {
            _info = info;
            _vSphereSvc = service;

            FolderRef = MoRef.FolderRef(info.FolderMor);
            ResPoolRef = MoRef.ResPoolRef(info.ResPoolMor);
            HostRef = MoRef.HostRef(info.HostMor);
            // ResPoolRef must be assigned before this line because the compute resource is looked
            // up from the resource pool. The SCSI controller choice and the CD/DVD checks later
            // all query this compute resource.
            ComputeResRef = _vSphereSvc.ResPool.GetComputeResource(ResPoolRef);
            // Only the datastore's name is kept, because the bracketed datastore paths built by
            // MakeVmPath need the name.
            DatastoreName = _vSphereSvc.Datastore.GetDatastoreName(MoRef.DatastoreRef(info.DatastoreMor));
        }

        /// <summary>
        /// The spec is built on conversion, so assigning a CreateVmConfigSpec to a
        /// VirtualMachineConfigSpec triggers service calls and can throw from CreateNicSpec.
        /// </summary>
        public static implicit operator VirtualMachineConfigSpec(CreateVmConfigSpec configSpec)
        {
            return configSpec.MakeConfigSpec();
        }

        #region Private Instance Methods

        private VirtualMachineConfigSpec MakeConfigSpec()
        {
            // build device change list
            var deviceChangeList = new List<VirtualDeviceConfigSpec>
            {
                CreateNicSpec(),
                CreateScsiCtrlSpec(),
                CreateDiskDriveSpec()
            };

            // A null result skips the drive, so the VM is still created, just without a CD/DVD
            // drive.
            var cdDvdSpec = CreateCdDvdDriveSpec();
            if (cdDvdSpec != null)
            {
                deviceChangeList.Add(cdDvdSpec);
            }

            // build configspec
            var configSpec = new VirtualMachineConfigSpec
            {
                Name = _info.VmName,
                NumCPUs = _info.TotalNumberOfCores,
                NumCoresPerSocket = _info.NumberofCoresPerSocket,
                MemoryMB = (long)_info.MemoryMb,
                GuestId = _info.GuestOsId,
                Files = new VirtualMachineFileInfo
                {
                    VmPathName = MakeVmxPath(DatastoreName)
                },
                DeviceChange = deviceChangeList.ToArray()
            };

            return configSpec;
        }

        private VirtualDeviceConfigSpec CreateScsiCtrlSpec()
        {
            // The key passed here is the same ScsiCtrlKey that CreateDiskDriveSpec gives the disk
            // as its controller key, which attaches the new disk to this new controller.
            return DeviceConfigSpecFactory.ScsiControllerSpec(GetScsiController(), (int)DeviceKey.ScsiCtrlKey);
        }

        public string GetScsiController()
        {
            // The controller type depends on both the compute resource and the guest OS id.
            return _vSphereSvc.ComputeResource.GetRecommendedScsiController(ComputeResRef, _info.GuestOsId);
        }

        private VirtualDeviceConfigSpec CreateNicSpec()
        {
            // These values are written into the caller's NicInfo before the factory reads them, so
            // the NIC always connects at power-on.
            _info.NicInfo.DeviceKey = (int)DeviceKey.NicKey;
            _info.NicInfo.ConnectAtPowerOn = true;

            // A standard network is passed on by its name, a distributed port group by its key
            // plus the UUID of its switch. A reference of neither kind throws.
            if (MoRef.IsNetworkRef(_info.NicInfo.NetworkMor))
            {
                var networkRef = MoRef.NetworkRef(_info.NicInfo.NetworkMor);
                var networkName = _vSphereSvc.Network.GetNetworkName(networkRef);

                return DeviceConfigSpecFactory.NicSpecForCreate(_info.NicInfo, networkName);
            }

            if (MoRef.IsDvPortGroup(_info.NicInfo.NetworkMor))
            {
                var portGroupRef = MoRef.DvPortGroupRef(_info.NicInfo.NetworkMor);
                var dvPortGroup = _vSphereSvc.Network.GetDvPortGroup(portGroupRef);
                var dvSwitch = _vSphereSvc.Network.GetDvSwitch(MoRef.DvSwitchRef(dvPortGroup.DvSwitchMor));

                return DeviceConfigSpecFactory.NicSpecForCreate(_info.NicInfo, dvPortGroup.Key, dvSwitch.Uuid);
            }

            throw ExceptionFactory.InvalidMoRefForNicSpec(_info.NicInfo.NetworkMor);
        }

        private VirtualDeviceConfigSpec CreateDiskDriveSpec()
        {
            _info.DiskDriveInfo.DeviceKey = (int)DeviceKey.VirtualDiskKey;

            // For datastore "ds1" and VM "web01" the file name passed on is "[ds1] web01". Unit
            // number 0 places the disk at the first unit of the SCSI controller.
            var vmPath = MakeVmPath(DatastoreName);

            return DeviceConfigSpecFactory.DiskDriveSpecForCreate(_info.DiskDriveInfo,
                (int)DeviceKey.ScsiCtrlKey, 0, vmPath);
        }

        private string MakeVmxPath(string datastoreName)
        {
            // Continuing the example, this yields "[ds1] web01/web01.vmx".
            return string.Format(CultureInfo.InvariantCulture, "{0}/{1}.vmx",
                MakeVmPath(datastoreName), _info.VmName);
        }

        private string MakeVmPath(string datastoreName)
        {
            return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}",
                datastoreName, _info.VmName);
        }

        private VirtualDeviceConfigSpec CreateCdDvdDriveSpec()
        {
            // The IDE controller key is read from the compute resource rather than from a device
            // created in this spec; null means no drive is added.
            var ideCtrlKey = GetIdeControllerKey();
            if (!ideCtrlKey.HasValue)
            {
                // no ide controller - no cd dvd drive
                return null;
            }

            var cdromRemotePassthroughBackingInfo = CreateCdDvdDriveBackingInfo();
            if (cdromRemotePassthroughBackingInfo == null)
            {
                // no device/backing of right type
                return null;
            }

            // The drive does not connect at power-on and takes unit number 0 on the IDE
            // controller.
            var cdDvdDriveInfo = new CdDvdDriveInfo { DeviceKey = (int)DeviceKey.CdromKey, ConnectAtPowerOn = false };

            return DeviceConfigSpecFactory.CdDvdDriveSpecForCreate(cdDvdDriveInfo, ideCtrlKey, 0, cdromRemotePassthroughBackingInfo);
        }

        private IList<string> GetCdDvdBackingOptions()
        {
            return _vSphereSvc.ComputeResource.GetCdromBackingOptions(ComputeResRef);
        }

        public int? GetIdeControllerKey()
        {
            return _vSphereSvc.ComputeResource.GetIdeControllerKey(ComputeResRef);
        }

        private VirtualCdromRemotePassthroughBackingInfo CreateCdDvdDriveBackingInfo()
        {
            var cdromBackingOptions = GetCdDvdBackingOptions();

            // Only client passthrough backing is used at creation. ClientDeviceBacking repeats
            // this check and would throw, so checking first turns a missing option into a skipped
            // drive instead of an error.
            if (cdromBackingOptions.Contains("VirtualCdromRemotePassthroughBackingInfo"))
            {
                // cd/dvd drive on client device
                return CdDvdDriveConfigSpecFactory.ClientDeviceBacking(cdromBackingOptions);
            }

            return null;
        }

        #endregion

        #region Device Keys

        /// <summary>
        /// Keys of the devices created in one spec. The disk's ControllerKey refers to ScsiCtrlKey,
        /// so changing that value changes both ends of the link.
        /// </summary>
        private enum DeviceKey
        {
            VirtualDiskKey = 0,
            ScsiCtrlKey = 1,
            NicKey = 4,
            CdromKey = 20,
        };

        #endregion
    }
}
