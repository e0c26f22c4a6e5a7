/*
 * Holds human-readable label text, with one constant for each shown field or input, grouped
 * loosely by the object a group describes. The values carry spaces, units and capitals, so they
 * differ from the identifier-style names in Param. A Param entry and its Display entry often share
 * a constant name: FolderId, for example, is "FolderId" in Param and "Folder ID" here. A few texts
 * repeat under two names, and those constants cannot be told apart by value.
 */
namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public static class Display
    {
        /// <summary>
        /// Kept apart from the plain Datacenter label below, with its own wording.
        /// </summary>
        public const string TemplateDatacenter    = "Template Datacenter";

        /// <summary>
        /// Labels for kinds of inventory object; ParamSet repeats most of these names, but there
        /// ResourcePool has no space while this text reads "Resource Pool".
        /// </summary>
        public const string Datacenter            = "Datacenter";
        public const string Template              = "Template";
        public const string Folder                = "Folder";
        public const string Cluster               = "Cluster";
        public const string Host                  = "Host";
        public const string ResourcePool          = "Resource Pool";
        public const string Datastore             = "Datastore";
        public const string IsoDatastore          = "ISO Datastore";

        /// <summary>
        /// These pair by name with the ObjectType and DeviceType entries in Param.
        /// </summary>
        public const string ObjectType            = "Object Type";
        public const string DeviceType            = "Device Type";

        public const string Vm                    = "VM";
        public const string Network               = "Network";
        /// <summary>
        /// Pairs with Param.CdDriveType even though the constant names differ; only this text
        /// spells out "CD/DVD".
        /// </summary>
        public const string CdDvdDriveType        = "CD/DVD Drive Type";

        /// <summary>
        /// Set pairs with Param.SetType, whose constant name adds "Type".
        /// </summary>
        public const string Set                   = "Set";
        public const string SearchBy              = "Search By";

        /// <summary>
        /// Labels for the New-VsphereVm inputs, each matching a Param entry and a NewVsphereVmCmd
        /// property of the same name; CustomSpec is the one whose text expands to "Customization
        /// Spec".
        /// </summary>
        public const string FolderId              = "Folder ID";
        public const string TemplateId            = "Template ID";
        public const string DatastoreId           = "Datastore ID";
        public const string HostId                = "Host ID";
        public const string ResourcePoolId        = "Resource Pool ID";
        public const string CustomSpec            = "Customization Spec";
        public const string DiskProvision         = "Disk Provision";

        public const string VmId                  = "VM ID";
        /// <summary>
        /// The unit sits inside the label text, so "Disk Size (MB)" stays correct only while the
        /// value it labels is in megabytes, and the same holds for every label below that names a
        /// unit.
        /// </summary>
        public const string DiskSizeMb            = "Disk Size (MB)";
        public const string IsoFilePath           = "ISO File Path";
        public const string IsoDatastoreId        = "ISO Datastore ID";
        public const string ConnectAtPowerOn      = "Connect At Power On";
        public const string HostDevicePath        = "Host Device Path";
        public const string NetworkId             = "Network ID";
        public const string NetworkAdapterType    = "Network Adapter Type";
        public const string DiskDriveKey          = "Disk Drive Key";

        public const string Description           = "Description";
        public const string GuestOsId             = "Guest OS ID";
        public const string VmName                = "VM Name";

        public const string DeviceKey             = "Device Key";
        public const string MemoryMb              = "Memory (MB)";
        /// <summary>
        /// Holds the same text as NumberOfCoresPerSocket further down.
        /// </summary>
        public const string CoresPerSocket        = "Number of Cores per Socket";
        public const string TotalCores            = "Total Number of Cores";

        /// <summary>
        /// Labels for VM properties; the Number of prefix marks counts, as opposed to identifiers
        /// such as ParentId.
        /// </summary>
        public const string ParentId              = "Parent ID";
        public const string Datastores            = "Datastores";
        public const string Networks              = "Networks";
        public const string ParentVappId          = "Parent VApp ID";
        public const string GuestOs               = "Guest OS";
        public const string InstanceUuid          = "Instance UUID";
        public const string NumberOfCpus          = "Number of CPUs";
        /// <summary>
        /// Same text as CoresPerSocket above, so the two constants yield identical labels.
        /// </summary>
        public const string NumberOfCoresPerSocket= "Number of Cores per Socket";
        public const string NumberOfNetworkCards  = "Number of Network Cards";
        public const string NumberOfVirtualDisks     = "Number of Virtual Disks";
        public const string IsTemplate            = "Is Template";
        public const string Uuid                  = "UUID";
        public const string VmxPath               = "VMX Path";
        public const string Version               = "Version";

        /// <summary>
        /// Labels for datastore properties, with sizes given in bytes.
        /// </summary>
        public const string DatastoreName         = "Datastore Name";
        public const string Hosts                 = "Hosts";
        public const string IsAccessible          = "Is Accessible";
        /// <summary>
        /// "Capacity (bytes)" differs from CapacityInBytes further down only by the case of one
        /// letter, so a case-insensitive comparison treats the two as the same text.
        /// </summary>
        public const string CapacityBytes         = "Capacity (bytes)";
        public const string FreeSpaceBytes        = "Free Space (bytes)";
        public const string MaintenanceMode       = "Maintenance Mode";
        public const string MultipleHostAccess    = "Multiple Host Access";
        public const string UncommittedBytes      = "Uncommitted (bytes)";
        public const string Type                  = "Type";

        /// <summary>
        /// Labels for resource pool properties; OwnerId and OwnerType pair in the same way as
        /// ParentId and ParentType.
        /// </summary>
        public const string ComputeResourceId     = "Compute Resource ID";
        public const string ResourcePoolName      = "Resource Pool Name";
        public const string ParentType            = "Parent Type";
        public const string OwnerId               = "Owner ID";
        public const string OwnerType             = "Owner Type";

        /// <summary>
        /// Labels for compute resources; CPU is given in MHz and memory in bytes, so units differ
        /// within this group.
        /// </summary>
        public const string ComputeResourceName       = "Compute Resource Name";
        public const string EffectiveCpu              = "Effective CPU";
        public const string EffectiveMemory           = "Effective Memory";
        public const string NumberOfCpuCores          = "Number of CPU Cores";
        public const string NumberOfCpuThreads        = "Number of CPU Threads";
        public const string NumberOfEffectiveHosts    = "Number of Effective Hosts";
        public const string NumberOfHosts             = "Number of Hosts";
        public const string TotalCpuMhz               = "Total CPU (MHz)";
        public const string TotalMemoryBytes          = "Total Memory (bytes)";

        /// <summary>
        /// The cluster and virtual app filters pair with ExcludeCluster, ClusterId and
        /// ExcludeVirtualApp in Param.
        /// </summary>
        public const string IsCluster                 = "Is Cluster";
        public const string ExcludeCluster            = "Exclude Cluster";
        public const string ClusterId                 = "Cluster ID";
        public const string ClusterName               = "Cluster Name";
        public const string IsVirtualApp              = "Is Virtual App";
        public const string ExcludeVirtualApp         = "Exclude Virtual App";


        /// <summary>
        /// Labels for host properties; memory usage is in MB here while MemorySizeBytes below is in
        /// bytes.
        /// </summary>
        public const string HostName                  = "Host Name";
        public const string ManagementServerIpAddress = "Management Server IP Address";
        public const string OverallCpuUsageMhz        = "Overall CPU Usage (MHz)";
        public const string OverallMemoryUsageMb      = "Overall Memory Usage (MB)";
        public const string Uptime                    = "Uptime";

        public const string ConnectionState           = "Connection State";
        public const string InMaintenanceMode         = "In Maintenance Mode";
        public const string PowerState                = "Power State";
        /// <summary>
        /// Writes the unit as "Mhz" without parentheses, unlike the "(MHz)" form in TotalCpuMhz and
        /// OverallCpuUsageMhz.
        /// </summary>
        public const string CpuMhz                    = "CPU Mhz";
        public const string MemorySizeBytes           = "Memory Size (bytes)";

        /// <summary>
        /// Labels for folder and datacenter properties, with one folder ID for each kind of child
        /// folder.
        /// </summary>
        public const string FolderName                = "Folder Name";
        public const string Path                      = "Path";
        public const string DatacenterName            = "Datacenter Name";
        public const string DatacenterId              = "Datacenter ID";
        public const string DatastoreFolderId         = "Datastore Folder ID";
        public const string HostFolderId              = "Host Folder ID";
        public const string NetworkFolderId           = "Network Folder ID";
        public const string VmFolderId                = "VM Folder ID";

        public const string NetworkName               = "Network Name";

        /// <summary>
        /// IP pool name and ID, paired as in the other Name and ID groups.
        /// </summary>
        public const string IpPoolName                = "IP Pool Name";
        public const string IpPoolId                  = "IP Pool ID";

        /// <summary>
        /// Labels for VM state; VmInfoType further down pairs with Param.VmInfoType.
        /// </summary>
        public const string VmPowerState              = "VM Power State";
        public const string VmGuestOsState            = "VM Guest OS State";
        public const string VmToolsRunningStatus      = "VM Tools Running Status";

        /// <summary>
        /// Labels for guest operating system details, each text spelled out in full.
        /// </summary>
        public const string AppHeartbeatStatus        = "App Heartbeat Status";
        public const string GuestFamily               = "Guest Family";
        public const string GuestFullName             = "Guest Full Name";
        public const string GuestId                   = "Guest ID";
        public const string GuestKernelCrashed        = "Guest Kernel Crashed";
        public const string GuestOperationsReady      = "Guest Operations Ready";
        public const string GuestState                = "Guest State";
        public const string GuestStateChangeSupported = "Guest State Change Supported";
        public const string InteractiveGuestOperationsReady = "Interactive Guest Operations Ready";
        /// <summary>
        /// The general IP address label is kept apart from the IPv4 and IPv6 forms that follow.
        /// </summary>
        public const string IpAddress                 = "IP Address";
        public const string IpV4Address               = "IPv4 Address";
        public const string IpV6Address               = "IPv6 Address";
        public const string ToolsRunningStatus        = "Tools Running Status";
        public const string ToolsVersion              = "Tools Version";
        public const string ToolsVersionStatus        = "Tools Version Status";
        public const string VmInfoType                = "VM Info Type";

        /// <summary>
        /// Labels for virtual device properties; Key and ControllerKey are separate labels from
        /// DeviceKey and DiskDriveKey above.
        /// </summary>
        public const string BackingType               = "Backing Type";
        public const string Key                       = "Key";
        public const string ControllerKey             = "Controller Key";
        public const string UnitNumber                = "Unit Number";
        public const string Label                     = "Label";
        public const string Summary                   = "Summary";
        public const string CompatibilityMode         = "Compatibility Mode";
        public const string Connected                 = "Connected";
        public const string StartConnected            = "Start Connected";
        public const string AllowConnectGuestControl  = "Allow Connect Guest Control";
        public const string ConnectStatus             = "ConnectStatus";

        /// <summary>
        /// Options for power operations; TimeoutSeconds uses "(sec)" as its unit text.
        /// </summary>
        public const string WaitForVmState            = "Wait for VM State";
        public const string OverrideAutomationLevel   = "Override Automation Level";
        public const string ReserveResources          = "Reserve Resources";
        public const string TimeoutSeconds            = "Timeout (sec)";
        public const string ShutdownGuestOs           = "Shutdown Guest OS";
        public const string WaitForVmPoweredOff       = "Wait for VM Powered Off";
        public const string RebootGuestOs             = "Reboot Guest OS";

        /// <summary>
        /// Labels for custom attributes; AttributeValue pairs with Param.Value and
        /// DontCreateIfDoesntExist pairs with Param.DontCreate, so the constant names differ.
        /// </summary>
        public const string VsphereObjectId           = "vSphere Object ID";
        public const string AttributeName             = "Attribute Name";
        public const string AttributeValue            = "Attribute Value";
        public const string DontCreateIfDoesntExist   = "Don't Create If Doesn't Exist";
        public const string AttributeType             = "Attribute Type";
        public const string AttributeKey              = "Attribute Key";
        public const string RemoveType                = "Remove Type";

        /// <summary>
        /// Labels for disk properties; CapacityInBytes writes "Bytes" with a capital, unlike
        /// CapacityBytes above.
        /// </summary>
        public const string CapacityInBytes           = "Capacity (Bytes)";
        public const string DiskMode                  = "Disk Mode";
        public const string DiskObjectId              = "Disk Object ID";
        public const string DiskType                  = "Disk Type";
        public const string BackingDeviceName         = "Backing Device Name";
        public const string BackingObjectId           = "Backing Object ID";
        public const string FileName                  = "File Name";
        public const string DeleteFromDisk            = "Delete From Disk";
        public const string SnapshotId                = "Snapshot ID";
        
        /// <summary>
        /// Two creation-time labels told apart only by the "(UTC)" suffix.
        /// </summary>
        public const string CreateTime                = "Create Time";
        public const string CreateTimeUtc             = "Create Time (UTC)";
        public const string Id                        = "ID";
        public const string SnapshotName              = "Snapshot Name";
        /// <summary>
        /// The text reads "Quiesced Guest File System", while QuiesceGuestFileSystem below reads
        /// "Quiesce Guest File System", so the two differ by one letter.
        /// </summary>
        public const string Quiesced                  = "Quiesced Guest File System";
        public const string IsCurrent                 = "Is Current";
        public const string RemoveChildren            = "Remove Children";
        public const string Consolidate               = "Consolidate";
        public const string QuiesceGuestFileSystem    = "Quiesce Guest File System";
        public const string IncludeVmMemory           = "Include VM Memory";
        /// <summary>
        /// The plain Name label, separate from VmName, SnapshotName and the other qualified names.
        /// </summary>
        public const string Name                      = "Name";
    }
}
