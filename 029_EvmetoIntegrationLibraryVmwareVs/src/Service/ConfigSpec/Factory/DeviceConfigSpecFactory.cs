/*
 * A single entry point that forwards each device spec request to the per-device factories for
 * CD/DVD drives, disks, NICs and SCSI controllers, adding no logic of its own. Create methods take
 * info objects and keys; update methods take a device already read from the VM. CreateVmConfigSpec
 * and UpdateVmConfigSpec both call this class rather than the individual factories.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory
{
    public class DeviceConfigSpecFactory
    {
        public static VirtualDeviceConfigSpec CdDvdDriveSpecForCreate(CdDvdDriveInfo driveInfo, int? ideCtrlKey, 
            int unitNumber, VirtualDeviceBackingInfo backing)
        {
            return CdDvdDriveConfigSpecFactory.CdDvdDriveSpecForCreate(driveInfo, ideCtrlKey, unitNumber, backing);
        }

        public static VirtualDeviceConfigSpec CdDvdDriveSpecForUpdate(VirtualDevice drive, CdDvdDriveInfo driveInfo, 
            IList<string> backingOptions)
        {
            return CdDvdDriveConfigSpecFactory.CdDvdDriveSpecForUpdate(drive, driveInfo, backingOptions);
        }

        public static VirtualDeviceConfigSpec DiskDriveSpecForCreate(DiskDriveInfo driveInfo, int ctrlKey, 
            int unitNumber, string vmdkFileName)
        {
            return DiskDriveConfigSpecFactory.DiskDriveSpecForCreate(driveInfo, ctrlKey, unitNumber, vmdkFileName);
        }

        public static VirtualDeviceConfigSpec DiskDriveSpecForUpdate(VirtualDisk drive)
        {
            return DiskDriveConfigSpecFactory.DiskDriveSpecForUpdate(drive);
        }

        /// <summary>
        /// This overload is for a standard network, which is identified by name.
        /// </summary>
        public static VirtualDeviceConfigSpec NicSpecForCreate(NicInfo nicInfo, string networkName)
        {
            return NicConfigSpecFactory.NicSpecForCreate(nicInfo, networkName);
        }

        /// <summary>
        /// This overload is for a distributed port group, identified by its key plus the UUID of
        /// its switch.
        /// </summary>
        public static VirtualDeviceConfigSpec NicSpecForCreate(NicInfo nicInfo, string portGroupKey, string portSwitchUuid)
        {
            return NicConfigSpecFactory.NicSpecForCreate(nicInfo, portGroupKey, portSwitchUuid);
        }

        /// <summary>
        /// The existing NIC and a network name are passed on as given, for a standard network.
        /// </summary>
        public static VirtualDeviceConfigSpec NicSpecForUpdate(VirtualEthernetCard nic, string networkName)
        {
            return NicConfigSpecFactory.NicSpecForUpdate(nic, networkName);
        }

        public static VirtualDeviceConfigSpec NicSpecForUpdate(VirtualEthernetCard nic, string portGroupKey, string portSwitchUuid)
        {
            return NicConfigSpecFactory.NicSpecForUpdate(nic, portGroupKey, portSwitchUuid);
        }

        /// <summary>
        /// controllerType is a type name string, such as the one CreateVmConfigSpec gets from
        /// GetRecommendedScsiController.
        /// </summary>
        public static VirtualDeviceConfigSpec ScsiControllerSpec(string controllerType, int controllerKey)
        {
            return ScsiControllerConfigSpecFactory.ScsiControllerSpec(controllerType, controllerKey);
        }
    }
}
