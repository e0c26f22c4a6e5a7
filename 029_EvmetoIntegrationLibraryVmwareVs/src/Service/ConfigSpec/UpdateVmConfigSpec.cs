/*
 * Builds a VirtualMachineConfigSpec for an existing VM that changes only the settings an
 * UpdateVmInfo supplies. Scalar settings are set only when present or positive. Disk, NIC and
 * CD/DVD changes become edit specs on devices looked up by key in the VM's hardware list, or on
 * the first device of that type when no key is given. Those devices are changed in place before
 * being wrapped, and NIC and CD/DVD changes query the vSphere service. The spec is built on
 * implicit conversion.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec
{
    public class UpdateVmConfigSpec
    {
        private readonly UpdateVmInfo _info;
        /// <summary>
        /// The VM's Config.Hardware.Device list is the only source of devices to edit, so it must
        /// be populated.
        /// </summary>
        private readonly VirtualMachine _vm;
        private readonly IVsphereService _vSphereSvc;

        public MoRef CdDvdDriveIsoDatastoreRef { get; set; }

        public UpdateVmConfigSpec(VirtualMachine vm, UpdateVmInfo info, IVsphereService vsphereSvc)
        {
            _vm = vm;
            _info = info;
            _vSphereSvc = vsphereSvc;

            // CdDvdDriveInfo is read here at construction, so it must be non-null even when no
            // CD/DVD change is requested.
            CdDvdDriveIsoDatastoreRef = MoRef.DatastoreRef(info.CdDvdDriveInfo.IsoDatastoreMor);
        }

        public static implicit operator VirtualMachineConfigSpec(UpdateVmConfigSpec configSpec)
        {
            return configSpec.MakeConfigSpec();
        }

        private VirtualMachineConfigSpec MakeConfigSpec()
        {
            var vmConfigSpec = new VirtualMachineConfigSpec();
            var deviceChangeList = new List<VirtualDeviceConfigSpec>();

            // A null or empty string, or a zero or negative number, means leave unchanged: the
            // property stays unset in the spec.
            if (!_info.VmName.IsNullOrEmpty())
            {
                vmConfigSpec.Name = _info.VmName;
            }

            if (!_info.Description.IsNullOrEmpty())
            {
                vmConfigSpec.Annotation = _info.Description;
            }

            if (_info.TotalNumberOfCores > 0)
            {
                vmConfigSpec.NumCPUs = _info.TotalNumberOfCores;
            }

            if (_info.NumberOfCoresPerSocket > 0)
            {
                vmConfigSpec.NumCoresPerSocket = _info.NumberOfCoresPerSocket;
            }

            if (_info.MemoryMb > 0)
            {
                vmConfigSpec.MemoryMB = _info.MemoryMb;
            }

            if (!_info.GuestOsId.IsNullOrEmpty())
            {
                vmConfigSpec.GuestId = _info.GuestOsId;
            }

            // A positive size is the only trigger for a disk change; e.g. 40960 MB sets
            // CapacityInKB to 41943040.
            if (_info.DiskDriveInfo.DiskSizeMb > 0L)
            {
                var virtualDeviceConfigSpec = CreateDiskDriveSpec();
                deviceChangeList.Add(virtualDeviceConfigSpec);
            }

            // The NIC is edited only when a network reference is given, so ConnectAtPowerOn alone
            // is not applied.
            if (!_info.NicInfo.NetworkMor.IsNullOrEmpty())
            {
                var nicSpec = CreateNicSpec();
                deviceChangeList.Add(nicSpec);
            }

            // The drive type decides the backing, so without it no CD/DVD change is built.
            if (!_info.CdDvdDriveInfo.DriveType.IsNullOrEmpty())
            {
                var dvdSpec = CreateCdDvdDriveSpec();
                deviceChangeList.Add(dvdSpec);
            }

            // With no device changes, DeviceChange stays unset rather than holding an empty array.
            if (deviceChangeList.Count > 0)
            {
                vmConfigSpec.DeviceChange = deviceChangeList.ToArray();
            }

            return vmConfigSpec;
        }

        private VirtualDeviceConfigSpec CreateCdDvdDriveSpec()
        {
            var cdDvdDriveInfo = _info.CdDvdDriveInfo;
            var vmCdDvdDrive = GetVmCdDvdDrive(cdDvdDriveInfo.DeviceKey);
            // Backing options come from the VM itself here, whereas creation reads them from the
            // compute resource.
            var backingOptions = _vSphereSvc.Vm.GetCdromBackingOptions((MoRef)_vm.MoRef);

            return DeviceConfigSpecFactory.CdDvdDriveSpecForUpdate(vmCdDvdDrive,
                cdDvdDriveInfo, backingOptions);
        }

        private VirtualCdrom GetVmCdDvdDrive(int? cdromKey)
        {
            foreach (var device in _vm.Config.Hardware.Device)
            {
                // A null key picks the first CD/DVD drive in device order. With a key, only a
                // CD/DVD drive carrying that key matches; otherwise the search ends in the
                // exception below.
                if (!cdromKey.HasValue || device.Key == cdromKey.Value)
                {
                    if (device is VirtualCdrom)
                    {
                        return device as VirtualCdrom;
                    }
                }
            }

            throw new VsphereServiceException("VM CD/DVD drive not found.");
        }

        private VirtualDeviceConfigSpec CreateNicSpec()
        {
            var nicInfo = _info.NicInfo;
            var vmNic = GetVmNic(nicInfo.DeviceKey);

            if (nicInfo.ConnectAtPowerOn.HasValue)
            {
                // Connectable is changed before the network check, so the NIC object is already
                // altered if an invalid reference then throws.
                vmNic.Connectable.StartConnected = nicInfo.ConnectAtPowerOn.Value;
            }

            if (MoRef.IsNetworkRef(nicInfo.NetworkMor))
            {
                var networkRef = MoRef.NetworkRef(nicInfo.NetworkMor);
                var networkName = _vSphereSvc.Network.GetNetworkName(networkRef);

                return DeviceConfigSpecFactory.NicSpecForUpdate(vmNic, networkName);
            }

            if (MoRef.IsDvPortGroup(nicInfo.NetworkMor))
            {
                var portGroupRef = MoRef.DvPortGroupRef(nicInfo.NetworkMor);
                var dvPortGroup = _vSphereSvc.Network.GetDvPortGroup(portGroupRef);
                var dvSwitch = _vSphereSvc.Network.GetDvSwitch(MoRef.DvSwitchRef(dvPortGroup.DvSwitchMor));

                return DeviceConfigSpecFactory.NicSpecForUpdate(vmNic, dvPortGroup.Key, dvSwitch.Uuid);
            }

            throw ExceptionFactory.InvalidMoRefForNicSpec(nicInfo.NetworkMor);
        }

        private VirtualEthernetCard GetVmNic(int? nicKey)
        {
            foreach (var device in _vm.Config.Hardware.Device)
            {
                if (!nicKey.HasValue || device.Key == nicKey.Value)
                {
                    if (device is VirtualEthernetCard)
                    {
                        return device as VirtualEthernetCard;
                    }
                }
            }

            throw new VsphereServiceException("VM NIC not found.");
        }

        private VirtualDeviceConfigSpec CreateDiskDriveSpec()
        {
            // SIZE ONLY UPDATE
            var existingDisk = GetVmDisk(_info.DiskDriveInfo.DeviceKey);
            // Only the size is replaced; the disk's other properties stay as read from the VM.
            existingDisk.CapacityInKB = _info.DiskDriveInfo.DiskSizeMb * 1024L;

            return DeviceConfigSpecFactory.DiskDriveSpecForUpdate(existingDisk);
        }

        private VirtualDisk GetVmDisk(int? diskKey)
        {
            foreach (var device in _vm.Config.Hardware.Device)
            {
                // Uses the same matching rule as the CD/DVD and NIC lookups: no key means the
                // first disk found.
                if (!diskKey.HasValue || device.Key == diskKey.Value)
                {
                    if (device is VirtualDisk)
                    {
                        return (VirtualDisk)device;
                    }
                }
            }

            throw new VsphereServiceException("VM disk not found");
        }
    }
}
