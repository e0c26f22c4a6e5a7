/*
 * Holds names of PowerShell parameter sets as constants. The device and property sets come in
 * eight pairs, a plain name and one with a ById suffix, such as HardDisk and HardDiskById, running
 * from the three CD drive variants through VmProperties. A second group names one set per
 * inventory object type, and the last entries name sets chosen by an identifier.
 */
namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public static class ParamSet
    {
        public const string CdDriveDatastoreIso          = "CdDriveDatastoreIso";
        public const string CdDriveDatastoreIsoById      = "CdDriveDatastoreIsoById";
        public const string CdDriveClientDevice          = "CdDriveClientDevice";
        public const string CdDriveClientDeviceById      = "CdDriveClientDeviceById";
        public const string CdDriveHostDevice            = "CdDriveHostDevice";
        public const string CdDriveHostDeviceById        = "CdDriveHostDeviceById";
        /// <summary>
        /// The text is "CPU" in capitals, unlike the constant name, and CpuById follows as
        /// "CPUById".
        /// </summary>
        public const string Cpu                          = "CPU";
        public const string CpuById                      = "CPUById";
        /// <summary>
        /// Default is the only entry in the first group without a ById partner.
        /// </summary>
        public const string Default                      = "Default";
        public const string HardDisk                     = "HardDisk";
        public const string HardDiskById                 = "HardDiskById";
        public const string Memory                       = "Memory";
        public const string MemoryById                   = "MemoryById";
        public const string NetworkAdapter               = "NetworkAdapter";
        public const string NetworkAdapterById           = "NetworkAdapterById";
        public const string VmProperties                 = "VmProperties";
        public const string VmPropertiesById             = "VmPropertiesById";

        /// <summary>
        /// Object-type sets; Vm reads "VM", and ResourcePool and ComputeResource have no space,
        /// unlike their Display counterparts.
        /// </summary>
        public const string Vm                           = "VM";
        public const string Datacenter                   = "Datacenter";
        public const string Datastore                    = "Datastore";
        public const string ResourcePool                 = "ResourcePool";
        public const string ComputeResource              = "ComputeResource";
        public const string Cluster                      = "Cluster";
        public const string Host                         = "Host";
        public const string Network                      = "Network";
        public const string Folder                       = "Folder";

        /// <summary>
        /// Generic identifier-based sets, kept apart from the device-specific ById names above.
        /// </summary>
        public const string ById                         = "ById";
        public const string ByVmId                       = "ByVmId";

        public const string BySnapshotId                 = "BySnapshotId";

    }
}
