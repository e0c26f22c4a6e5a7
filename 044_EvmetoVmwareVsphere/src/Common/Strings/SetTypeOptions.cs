/*
 * Each static class defines the display texts for one set of fixed choices, pairing string
 * constants with a List that gathers them in a set order. Most texts are spaced labels, but the
 * connection-state, power-state and automation-level values are camel-cased, and the network
 * adapter names have no constants at all. Host's field definitions pass
 * ConnectionStateOptions.List and PowerStateOptions.List into filters, and CustomField returns the
 * same texts that AttributeTypeOptions holds, so a changed value has to be changed in both places.
 * Because the values are const, the compiler copies each text into its callers, and callers in
 * other assemblies keep the old text until they are rebuilt.
 */
using System.Collections.Generic;

namespace Evmeto.Vmware.Vsphere.Common.Strings
{
    public class SetTypeOptions
    {
        /// <summary>
        /// CdDvdDrive, HardDisk and NetworkAdapter carry the same texts as the matching
        /// DeviceTypeOptions constants, so a value taken from one class compares equal to the
        /// other's.
        /// </summary>
        public const string CdDvdDrive = "CD/DVD Drive";
        public const string Cpu = "CPU";

        public const string HardDisk = "Hard Disk";
        public const string Memory = "Memory";

        public const string NetworkAdapter = "Network Adapter";
        public const string VmProperties = "VM Properties";

#pragma warning disable CA1819 // Properties should not return arrays
        /// <summary>
        /// Entries follow the alphabetical order of their texts, CD/DVD Drive through VM
        /// Properties. Readonly fixes only the reference, so the shared list can still be changed
        /// in place by any caller.
        /// </summary>
        public static readonly List<string> List = new List<string>
        {
            CdDvdDrive,
            Cpu,
            HardDisk,
            Memory,
            NetworkAdapter,
            VmProperties
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// The list keeps the three provisioning texts in declaration order: lazy-zeroed thick,
    /// eager-zeroed thick, then thin.
    /// </summary>
    public static class DiskProvisionOptions
    {
        public const string ThickProvisionLazyZeroed = "Thick Provision Lazy Zeroed";
        public const string ThickProvisionEagerZeroed = "Thick Provision Eager Zeroed";
        public const string ThinProvision = "Thin Provision";

#pragma warning disable CA1819 // Properties should not return arrays
        /// <summary>
        /// The field is typed IList but holds a List, so callers get Add and Remove, and any change
        /// is seen by every reader of this shared instance.
        /// </summary>
        public static readonly IList<string> List = new List<string>
        {
            ThickProvisionLazyZeroed,
            ThickProvisionEagerZeroed,
            ThinProvision
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// The three CD drive sources appear in alphabetical order of their texts.
    /// </summary>
    public static class CdDriveTypeOptions
    {
        public const string ClientDevice = "Client Device";
        public const string DatastoreIsoFile = "Datastore ISO File";
        public const string HostDevice = "Host Device";

        public static readonly IList<string> List = new List<string>
        {
            ClientDevice,
            DatastoreIsoFile,
            HostDevice
        };
    }

    /// <summary>
    /// These entries are inline literals with no matching constants, each a single CamelCase word
    /// such as VirtualE1000e rather than a spaced label. An ordinal string comparison against a
    /// chosen value therefore needs the exact spelling and case.
    /// </summary>
    public static class NetworkAdapterTypeOptions
    {
#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            "VirtualE1000",
            "VirtualE1000e",
            "VirtualVmxnet",
            "VirtualVmxnet2",
            "VirtualVmxnet3",
            "VirtualPCNet32"
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// The list holds all nine constants, in alphabetical order of their texts from Cluster to VM.
    /// </summary>
    public static class VsphereObjectTypeOptions
    {
        public const string Cluster = "Cluster";
        public const string ComputeResource = "Compute Resource";
        public const string Datacenter = "Datacenter";
        public const string Datastore = "Datastore";
        public const string Folder = "Folder";
        public const string Host = "Host";
        public const string Network = "Network";
        public const string ResourcePool = "Resource Pool";
        public const string Vm = "VM";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            Cluster,
            ComputeResource,
            Datacenter,
            Datastore,
            Folder,
            Host,
            Network,
            ResourcePool,
            Vm
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// Global, Host and VM are the same texts that CustomField.AttributeType returns. It gives
    /// Global for an empty object type, Host for HostSystem and VM for VirtualMachine, and
    /// CustomField.ObjectType maps them back.
    /// </summary>
    public static class AttributeTypeOptions
    {
        public const string Global = "Global";
        public const string Host = "Host";
        public const string Vm = "VM";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            Global,
            Host,
            Vm
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// Each Search…ByOptions list orders its entries alphabetically by text, so the filters choice
    /// comes before the ID choice, for example VM Filters before VM ID.
    /// </summary>
    public static class SearchVmByOptions
    {
        public const string VmId = "VM ID";
        public const string VmFilters = "VM Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            VmFilters,
            VmId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class SearchDatacenterByOptions
    {
        public const string DatacenterId = "Datacenter ID";
        public const string DatacenterFilters = "Datacenter Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            DatacenterFilters,
            DatacenterId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// This class adds a third way, by compute resource ID, whose text equals
    /// SearchComputeResByOptions.ComputeResourceId. Alphabetical order puts it first, ahead of
    /// Datastore Filters and Datastore ID.
    /// </summary>
    public static class SearchDatastoreByOptions
    {
        public const string DatastoreId = "Datastore ID";
        public const string DatastoreFilters = "Datastore Filters";
        public const string ComputeResourceId = "Compute Resource ID";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            ComputeResourceId,
            DatastoreFilters,
            DatastoreId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class SearchFolderByOptions
    {
        public const string FolderId = "Folder ID";
        public const string FolderFilters = "Folder Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            FolderFilters,
            FolderId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class SearchHostByOptions
    {
        public const string HostId = "Host ID";
        public const string HostFilters = "Host Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            HostFilters,
            HostId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class SearchNetworkByOptions
    {
        public const string NetworkId = "Network ID";
        public const string NetworkFilters = "Network Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            NetworkFilters,
            NetworkId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// The constant names are shortened to ResPool, but their texts spell out Resource Pool in
    /// full.
    /// </summary>
    public static class SearchResPoolByOptions
    {
        public const string ResPoolId = "Resource Pool ID";
        public const string ResPoolFilters = "Resource Pool Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            ResPoolFilters,
            ResPoolId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class SearchClusterByOptions
    {
        public const string ClusterId = "Cluster ID";
        public const string ClusterFilters = "Cluster Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            ClusterFilters,
            ClusterId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class SearchComputeResByOptions
    {
        public const string ComputeResourceId = "Compute Resource ID";
        public const string ComputeResourceFilters = "Compute Resource Filters";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            ComputeResourceFilters,
            ComputeResourceId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// Unlike the other search lists, both ways here are IDs, of a snapshot or of a VM, and there
    /// is no filters choice. Alphabetical order puts Snapshot ID first.
    /// </summary>
    public static class SearchSnapshotByOptions
    {
        public const string SnapshotId = "Snapshot ID";
        public const string VmId = "VM ID";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            SnapshotId,
            VmId
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// The values are camel-cased rather than spaced. Host passes this list as the value set of its
    /// Summary.Runtime.ConnectionState filter, so a state added here reaches that filter.
    /// </summary>
    public static class ConnectionStateOptions
    {
        public const string Connected = "connected";
        public const string Disconnected = "disconnected";
        public const string NotResponding = "notResponding";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            Connected,
            Disconnected,
            NotResponding
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// As with the connection states, Host passes this list as the value set of its
    /// Summary.Runtime.PowerState filter; standBy and unknown keep their camel-cased form.
    /// </summary>
    public static class PowerStateOptions
    {
        public const string PoweredOn = "poweredOn";
        public const string PoweredOff = "poweredOff";
        public const string StandBy = "standBy";
        public const string Unknown = "unknown";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            PoweredOn,
            PoweredOff,
            StandBy,
            Unknown
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    public static class VmInfoTypeOptions
    {
        public const string VmGuestInfo = "VM Guest Info";
        public const string VmStatus = "VM Status";

#pragma warning disable CA1819 // Properties should not return arrays
        public static readonly IList<string> List = new List<string>
        {
            VmGuestInfo,
            VmStatus
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// The list offers VmPoweredOn, VmGuestOsRunning, VmToolsRunning and DoNotWait; VmPoweredOff
    /// exists only as a constant.
    /// </summary>
    public static class WaitForVmStateOptions
    {
        public const string VmPoweredOn = "VM Powered On";
        public const string VmPoweredOff = "VM Powered Off";
        public const string VmGuestOsRunning = "VM Guest OS Running";
        public const string VmToolsRunning = "VM Tools Running";
        public const string DoNotWait = "Do Not Wait";

#pragma warning disable CA1819 // Properties should not return arrays
        public static IList<string> List = new List<string>
        {
            VmPoweredOn,
            VmGuestOsRunning,
            VmToolsRunning,
            DoNotWait
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }

    /// <summary>
    /// These values are camel-cased like the state values above, and the list keeps them in
    /// alphabetical order.
    /// </summary>
    public static class OverrideAutomationLevelOptions
    {
        public const string FullyAutomated = "fullyAutomated";
        public const string Manual = "manual";
        public const string PartiallyAutomated = "partiallyAutomated";

#pragma warning disable CA1819 // Properties should not return arrays
        public static IList<string> List = new List<string>
        {
            FullyAutomated,
            Manual,
            PartiallyAutomated
        };
#pragma warning restore CA1819 // Properties should not return arrays
    }
}
