/*
 * Builds relocate specs for cloning a template or moving a VM. Folder, resource pool, datastore
 * and host come from the caller's reference strings, and per-disk locators come from matching the
 * source disks against the caller's disk drive entries. If no entry has a DeviceKey, the first
 * entry's settings apply to every disk. If any entry has one, only disks whose key matches a keyed
 * entry get a locator. Each locator places its disk on the same target datastore as the VM and
 * sets provisioning flags on the disk's existing flat backing object.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory
{
    public class VmRelocateSpecFactory
    {
        public static VirtualMachineRelocateSpec CreateVmRelocateSpec(CreateVmFromTemplateInfo info, IEnumerable<VirtualDisk> templateVmDisks)
        {
            var relocate = new VirtualMachineRelocateSpec
            {
                Folder = MoRef.FolderRef(info.FolderMor),
                Pool = MoRef.ResPoolRef(info.ResPoolMor),
                Datastore = MoRef.DatastoreRef(info.DatastoreMor),
                Host = MoRef.HostRef(info.HostMor),
                Disk = DiskLocators(info.DiskDriveInfo, MoRef.DatastoreRef(info.DatastoreMor), templateVmDisks)
            };
            return relocate;
        }

        public static VirtualMachineRelocateSpec CreateVmRelocateSpec(MoveVmInfo info, IEnumerable<VirtualDisk> vmDisks)
        {
            var relocate = new VirtualMachineRelocateSpec
            {
                Folder = MoRef.FolderRef(info.FolderMor),
                Pool = MoRef.ResPoolRef(info.ResPoolMor),
                Datastore = MoRef.DatastoreRef(info.DatastoreMor),
                Host = MoRef.HostRef(info.HostMor),
                Disk = DiskLocators(info.DiskDriveInfo, MoRef.DatastoreRef(info.DatastoreMor), vmDisks)
            };
            return relocate;
        }

        /// <summary>
        /// Returns null instead of an empty array when the list is empty, its first entry is null,
        /// or no disk was matched, which leaves the spec's Disk unset.
        /// </summary>
        private static VirtualMachineRelocateSpecDiskLocator[] DiskLocators(IList<DiskDriveInfo> diskDriveInfoList, MoRef datastoreRef, IEnumerable<VirtualDisk> virtualDisks)
        {
            if (diskDriveInfoList.FirstOrDefault() == null)
            {
                return null;
            }

            var virtualMachineRelocateSpecDiskLocatorList = BuildDiskLocators(virtualDisks, diskDriveInfoList, datastoreRef);
            if (!virtualMachineRelocateSpecDiskLocatorList.Any())
            {
                return null;
            }

            return virtualMachineRelocateSpecDiskLocatorList.ToArray();
        }

        private static List<VirtualMachineRelocateSpecDiskLocator> BuildDiskLocators(IEnumerable<VirtualDisk> vmDisks, IList<DiskDriveInfo> diskDriveInfoList, MoRef datastoreRef)
        {
            // This entry serves every disk when no keys are given; otherwise it is replaced for
            // each disk.
            var diskDriveInfo = diskDriveInfoList.First();
            var virtualMachineRelocateSpecDiskLocatorList = new List<VirtualMachineRelocateSpecDiskLocator>();
            foreach (var d in vmDisks)
            {
                // Example: keyed entries 2000 and 2002 with disks 2000, 2001 and 2002 give
                // locators for 2000 and 2002 only. Entries without a key never match once any
                // entry has one.
                if (DiskKeysSpecified(diskDriveInfoList))
                {
                    diskDriveInfo = GetDiskDriveInfo(d.Key, diskDriveInfoList);
                    if (diskDriveInfo == null)
                    {
                        continue;
                    }
                }

                // Only matched disks reach this check, so an unmatched disk with an unsupported
                // backing does not throw.
                var diskBacking = GetDiskBacking(d);
                SetDiskProvisioning(diskDriveInfo, diskBacking);
                var virtualMachineRelocateSpecDiskLocator = CreateDiskLocator(d, diskBacking, datastoreRef);
                virtualMachineRelocateSpecDiskLocatorList.Add(virtualMachineRelocateSpecDiskLocator);
            }
            return virtualMachineRelocateSpecDiskLocatorList;
        }

        /// <summary>
        /// True when at least one entry has a DeviceKey; false for an empty list.
        /// </summary>
        public static bool DiskKeysSpecified(IList<DiskDriveInfo> diskDriveInfoList)
        {
            return diskDriveInfoList.Any(x => x.DeviceKey.HasValue);
        }

        private static DiskDriveInfo GetDiskDriveInfo(int key, IEnumerable<DiskDriveInfo> diskDriveInfoList)
        {
            // With duplicate keys, the first matching entry wins.
            return diskDriveInfoList.FirstOrDefault(x => x.DeviceKey.HasValue && x.DeviceKey.Value == key);
        }

        private static void SetDiskProvisioning(DiskDriveInfo info, VirtualDiskFlatVer2BackingInfo diskBacking)
        {
            // Exact, case-sensitive text: "Thin Provision" sets ThinProvisioned and clears
            // EagerlyScrub, "Thick Provision Eager Zeroed" does the reverse, and any other value,
            // null included, clears both. The flags are written on the source disk's own backing
            // object.
            diskBacking.EagerlyScrub = info.DiskProvisioning == "Thick Provision Eager Zeroed";
            diskBacking.ThinProvisioned = info.DiskProvisioning == "Thin Provision";
        }

        private static VirtualMachineRelocateSpecDiskLocator CreateDiskLocator(VirtualDisk disk, VirtualDiskFlatVer2BackingInfo diskBacking, MoRef datastoreRef)
        {
            var locator = new VirtualMachineRelocateSpecDiskLocator
                          {
                              Datastore = datastoreRef,
                              DiskId = disk.Key,
                              DiskBackingInfo = diskBacking
                          };
            return locator;
        }

        private static VirtualDiskFlatVer2BackingInfo GetDiskBacking(VirtualDisk disk)
        {
            var diskBackingInfo = disk.Backing as VirtualDiskFlatVer2BackingInfo;
            if (diskBackingInfo == null)
            {
                throw new VsphereServiceException("Source disk backing not found or not supported.");
            }
            return diskBackingInfo;
        }
    }
}
