/*
 * Holds parameter names as constants, written exactly as the C# property names that PowerShell
 * exposes as cmdlet parameters. Connection, Name, FolderId, TemplateId, HostId, ResourcePoolId,
 * DatastoreId, CustomSpec and DiskProvision equal properties on VsphereCmdBase and
 * NewVsphereVmCmd. Renaming one of those properties changes the parameter's name and needs the
 * matching constant changed too. Most entries have a Display constant of the same name that holds
 * the readable label for that parameter.
 */
namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public static class Param
    {
        /// <summary>
        /// Matches the mandatory Hashtable parameter that every class deriving from VsphereCmdBase
        /// inherits.
        /// </summary>
        public const string Connection               = "Connection";
        /// <summary>
        /// Name is the parameter NewVsphereVmCmd uses for the new VM, separate from VmName below.
        /// </summary>
        public const string Name                     = "Name";
        public const string FolderId                 = "FolderId";
        public const string TemplateId               = "TemplateId";
        public const string HostId                   = "HostId";
        public const string ResourcePoolId           = "ResourcePoolId";
        public const string DatastoreId              = "DatastoreId";
        public const string CustomSpec               = "CustomSpec";
        public const string DeviceType               = "DeviceType";
        /// <summary>
        /// Pairs with Display.CdDvdDriveType, so the two constant names differ.
        /// </summary>
        public const string CdDriveType              = "CdDriveType";
        public const string DiskProvision            = "DiskProvision";

        public const string VmId                     = "VmId";
        /// <summary>
        /// DiskSizeMb and MemoryMb put the unit into the parameter name itself.
        /// </summary>
        public const string DiskSizeMb               = "DiskSizeMb";
        public const string IsoFilePath              = "IsoFilePath";
        public const string IsoDatastoreId           = "IsoDatastoreId";
        public const string ConnectAtPowerOn         = "ConnectAtPowerOn";
        public const string HostDevicePath           = "HostDevicePath";
        public const string NetworkId                = "NetworkId";
        public const string NetworkAdapterType       = "NetworkAdapterType";
        public const string DiskDriveKey             = "DiskDriveKey";
        public const string Description              = "Description";
        public const string GuestOsId                = "GuestOsId";
        public const string VmName                   = "VmName";
        public const string DeviceKey                = "DeviceKey";
        public const string MemoryMb                 = "MemoryMb";
        public const string CoresPerSocket           = "CoresPerSocket";
        public const string TotalCores               = "TotalCores";

        /// <summary>
        /// SetType pairs with Display.Set; Filters and DatastoreComputeResourceId have no Display
        /// entry of the same name.
        /// </summary>
        public const string SetType                  = "SetType";
        public const string ObjectType               = "ObjectType";
        public const string Filters                  = "Filters";
        public const string ComputeResourceId        = "ComputeResourceId";
        public const string DatastoreComputeResourceId = "DatastoreComputeResourceId";
        public const string ExcludeCluster           = "ExcludeCluster";
        public const string ClusterId                = "ClusterId";
        public const string ExcludeVirtualApp        = "ExcludeVirtualApp";

        public const string DatacenterId             = "DatacenterId";

        public const string VmInfoType               = "VmInfoType";

        /// <summary>
        /// Parameters for power operations, each paired by name with a Display label.
        /// </summary>
        public const string WaitForVmState           = "WaitForVmState";
        public const string OverrideAutomationLevel  = "OverrideAutomationLevel";
        public const string ReserveResources         = "ReserveResources";
        public const string TimeoutSeconds           = "TimeoutSeconds";
        public const string ShutdownGuestOs          = "ShutdownGuestOs";
        public const string WaitForVmPoweredOff      = "WaitForVmPoweredOff";
        public const string RebootGuestOs            = "RebootGuestOs";
        /// <summary>
        /// Value and DontCreate pair with Display.AttributeValue and
        /// Display.DontCreateIfDoesntExist, so their constant names differ from their labels.
        /// </summary>
        public const string VsphereObjectId          = "VsphereObjectId";
        public const string Value                    = "Value";
        public const string DontCreate               = "DontCreate";
        public const string AttributeType            = "AttributeType";
        public const string RemoveType               = "RemoveType";

        /// <summary>
        /// Parameters for disk removal and snapshots; QuiesceGuestFileSystem and IncludeVmMemory
        /// match Display constants of the same names.
        /// </summary>
        public const string DeleteFromDisk           = "DeleteFromDisk";
        public const string SnapshotId               = "SnapshotId";
        public const string RemoveChildren           = "RemoveChildren";
        public const string Consolidate              = "Consolidate";
        public const string QuiesceGuestFileSystem   = "QuiesceGuestFileSystem";
        public const string IncludeVmMemory          = "IncludeVmMemory";
    }
}
