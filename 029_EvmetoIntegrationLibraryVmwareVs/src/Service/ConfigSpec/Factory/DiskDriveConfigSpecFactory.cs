/*
 * Builds disk device specs. At creation it makes a persistent flat-file disk on a given
 * controller, with size and provisioning from DiskDriveInfo; for update it wraps a disk the caller
 * has already changed in an edit spec.
 */
using System;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory
{
    public class DiskDriveConfigSpecFactory
    {
        public static VirtualDeviceConfigSpec DiskDriveSpecForCreate(DiskDriveInfo driveInfo, int ctrlKey, 
            int unitNumber, string vmdkFileName)
        {
            // A missing device key throws ArgumentNullException naming DeviceKey.
            if (!driveInfo.DeviceKey.HasValue)
            {
                throw new ArgumentNullException(nameof(DiskDriveInfo.DeviceKey));
            }

            // Provisioning is an exact string match: "Thin Provision" sets thin provisioning,
            // "Thick Provision Eager Zeroed" sets eager scrubbing, and any other value leaves both
            // false.
            var diskFlatVer2BackingInfo = new VirtualDiskFlatVer2BackingInfo
            {
                FileName = vmdkFileName,
                DiskMode = "persistent",
                EagerlyScrub = driveInfo.DiskProvisioning == "Thick Provision Eager Zeroed",
                ThinProvisioned = driveInfo.DiskProvisioning == "Thin Provision"
            };

            // Capacity converts megabytes to kilobytes in long arithmetic, e.g. 20480 MB becomes
            // 20971520 KB.
            var disk = new VirtualDisk
            {
                Key = driveInfo.DeviceKey.Value,
                ControllerKey = ctrlKey,
                UnitNumber = unitNumber,
                Backing = diskFlatVer2BackingInfo,
                CapacityInKB = driveInfo.DiskSizeMb * 1024L
            };

            // The create file operation asks vSphere to make a new disk file at vmdkFileName
            // instead of attaching an existing one.
            return new VirtualDeviceConfigSpec
            {
                FileOperation = VirtualDeviceConfigSpecFileOperation.create,
                Operation = VirtualDeviceConfigSpecOperation.add,
                Device = disk
            };
        }

        /// <summary>
        /// No fields are set here; callers such as UpdateVmConfigSpec change the disk, for example
        /// its CapacityInKB, beforehand.
        /// </summary>
        public static VirtualDeviceConfigSpec DiskDriveSpecForUpdate(VirtualDisk disk)
        {
            return new VirtualDeviceConfigSpec
            {
                Operation = VirtualDeviceConfigSpecOperation.edit,
                Device = disk
            };
        }
    }
}
