/*
 * Holds string constants for vSphere property paths, type names, backing and controller kinds, and
 * value lists. Dotted values such as "Summary.Runtime.PowerState" spell a path through nested
 * properties, and the nested static classes mirror those prefixes. Several constants pack a set of
 * values into one comma-joined string. Each is a const, so its value is copied into every assembly
 * that uses it at compile time. Changing a value therefore requires rebuilding those assemblies.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Strings
{
    /// <summary>
    /// Vsphere strings that are used by the module. There are not intended to be shown
    /// in the UI.
    /// </summary>
    public static class Internal
    {
        public const string OverrideAutomationLevel = "OverrideAutomationLevel";

        public const string ReserveResources = "ReserveResources";
        
        /// <summary>
        /// The three CD-ROM backing kind names; each value equals its member name.
        /// </summary>
        public const string VirtualCdromRemotePassthroughBackingInfo = "VirtualCdromRemotePassthroughBackingInfo";
        public const string VirtualCdromIsoBackingInfo = "VirtualCdromIsoBackingInfo";
        public const string VirtualCdromAtapiBackingInfo = "VirtualCdromAtapiBackingInfo";

        #region ManagedEntity

        /// <summary>
        /// Inside the nested Config class an unqualified Name resolves to Config.Name instead, so
        /// code there must write Internal.Name to reach this one.
        /// </summary>
        public const string Name = "Name";
        public const string ChildType = "ChildType";
        public const string Parent = "Parent";
        /// <summary>
        /// Two-segment path that reads Type from the Parent property, in the same dotted form as
        /// the Summary paths.
        /// </summary>
        public const string ParentType = "Parent.Type";
        public const string Owner = "Owner";
        public const string OwnerType = "Owner.Type";

        public const string ResourcePool = "ResourcePool";
        public const string MoRef = "MoRef";
        public const string Datastore = "Datastore";
        public const string Network = "Network";
        public const string ParentVapp = "ParentVapp";
        public const string Host = "Host";

        /// <summary>
        /// Values are joined by commas with no spaces, so splitting on ',' yields
        /// enteringMaintenance, inMaintenance and normal. Values keep their camelCase, so exact
        /// comparisons must match case.
        /// </summary>
        public const string DatastoreMaintenanceModeOptions = "enteringMaintenance,inMaintenance,normal";
        /// <summary>
        /// Eight entries after a comma split; the mixed case, as in vsan and VVOL, is part of each
        /// value.
        /// </summary>
        public const string VolumeFileSystemType = "CIFS,NFS,NFS41,OTHER,VFFS,VMFS,vsan,VVOL";

        public const string ConnectionStateOptions = "connected,disconnected,notResponding";
        /// <summary>
        /// standBy here has a capital B, while VmGuestOsState.Standby is "standby", so an ordinal
        /// comparison treats them as different.
        /// </summary>
        public const string PowerStateOptions = "poweredOff,poweredOn,standBy,unknown";

        #endregion

        #region Folder

        /// <summary>
        /// Folder kind names; IVsphereFolder's Type comment lists the same four.
        /// </summary>
        public const string DatastoreFolder = "DatastoreFolder";
        public const string HostFolder = "HostFolder";
        public const string NetworkFolder = "NetworkFolder";
        public const string VmFolder = "VmFolder";

        #endregion

        public const string FullName = "FullName";
        public const string Family = "Family";
        public const string Id = "Id";

        public const string Guest = "Guest";

        /// <summary>
        /// Wrapped over two lines but a single constant; a split on commas gives seven entries.
        /// </summary>
        public const string SupportLevelOptions =
            "deprecated,experimental,legacy,supported,techPreview,terminated,unsupported";

        public const string ConnectStatusOptions = "ok,recoverableError,unrecoverableError,untried";

        public const string Key = "Key";

        /// <summary>
        /// Sub class that contains SCSI Controller options
        /// </summary>
        public class ScsiControllerOptions
        {
            /// <summary>
            /// SCSI controller type names whose values equal their member names.
            /// </summary>
            public const string ParaVirtualSCSIController = "ParaVirtualSCSIController";
            public const string VirtualLsiLogicController = "VirtualLsiLogicController";
            public const string VirtualLsiLogicSASController = "VirtualLsiLogicSASController";
            public const string VirtualBusLogicController = "VirtualBusLogicController";
        }

        /// <summary>
        /// Sub class that contains ApplicationAutomationLevel
        /// </summary>
        public class OverrideAutomationLevelOptions
        {
            /// <summary>
            /// Unlike the names above, these values start lowercase, for example "fullyAutomated"
            /// for FullyAutomated.
            /// </summary>
            public const string FullyAutomated = "fullyAutomated";
            public const string Manual = "manual";
            public const string PartiallyAutomated = "partiallyAutomated";
        }

        #region Config

        /// <summary>
        /// Paths under the Config property; each value carries the "Config." prefix, so the class
        /// name and the value agree.
        /// </summary>
        public static class Config
        {
            public const string Version = "Config.Version";
            /// <summary>
            /// Config.Name, which shadows the top-level Name within this class.
            /// </summary>
            public const string Name = "Config.Name";
            public const string DistributedVirtualSwitch = "Config.DistributedVirtualSwitch";
            public const string Uuid = "Config.Uuid";

            /// <summary>
            /// Sub class that contains Hardware config info
            /// </summary>
            public static class Hardware
            {
                /// <summary>
                /// Paths one level deeper, under Config.Hardware.
                /// </summary>
                public const string Device = "Config.Hardware.Device";
                public const string NumCpu = "Config.Hardware.NumCpu";
                public const string NumCoresPerSocket = "Config.Hardware.NumCoresPerSocket";
            }
        }

        #endregion

        /// <summary>
        /// Sub-class that conatins the ManagedObject types (i.e. the supported vsphere object types)
        /// </summary>
        public static class ManagedObjectTypeOptions
        {
            /// <summary>
            /// Exactly two type names, each value equal to its member name.
            /// </summary>
            public const string VirtualMachine = "VirtualMachine";
            public const string HostSystem = "HostSystem";
        }

        #region Summary

        /// <summary>
        /// Inside this class an unqualified Config means Summary.Config, so code here must write
        /// Internal.Config to reach the top-level class.
        /// </summary>
        public static class Summary
        {
            /// <summary>
            /// These paths carry no unit, while IVsphereDatastore names its similar properties
            /// CapacityBytes and FreeSpaceBytes.
            /// </summary>
            public const string Accessible = "Summary.Accessible";
            public const string Capacity = "Summary.Capacity";
            public const string FreeSpace = "Summary.FreeSpace";
            public const string Uncommitted = "Summary.Uncommitted";
            public const string MaintenanceMode = "Summary.MaintenanceMode";
            public const string MultipleHostAccess = "Summary.MultipleHostAccess";
            public const string Type = "Summary.Type";

            public const string ManagementServerIp = "Summary.ManagementServerIp";

            public const string IpPoolName = "Summary.IpPoolName";
            public const string IpPoolId = "Summary.IpPoolId";

            /// <summary>
            /// Named like the IVsphereComputeResource properties, such as EffectiveCpu and
            /// TotalMemory.
            /// </summary>
            public const string EffectiveCpu = "Summary.EffectiveCpu";
            public const string EffectiveMemory = "Summary.EffectiveMemory";
            public const string NumCpuCores = "Summary.NumCpuCores";
            public const string NumCpuThreads = "Summary.NumCpuThreads";
            public const string NumEffectiveHosts = "Summary.NumEffectiveHosts";
            public const string NumHosts = "Summary.NumHosts";

            public const string TotalCpu = "Summary.TotalCpu";
            public const string TotalMemory = "Summary.TotalMemory";

            public const string CustomValue = "Summary.CustomValue";

            /// <summary>
            /// Sub class that contains Vm Config
            /// </summary>
            public static class Config
            {
                /// <summary>
                /// Three-segment paths under Summary.Config, distinct from the two-segment Config.*
                /// paths of the outer Config class.
                /// </summary>
                public const string GuestFullName = "Summary.Config.GuestFullName";
                public const string GuestId = "Summary.Config.GuestId";
                public const string InstanceUuid = "Summary.Config.InstanceUuid";
                /// <summary>
                /// The value ends in MemorySizeMB with a capital B; users of the constant receive
                /// the value, not the member name.
                /// </summary>
                public const string MemorySizeMb = "Summary.Config.MemorySizeMB";
                public const string NumCpu = "Summary.Config.NumCpu";
                public const string NumEthernetCards = "Summary.Config.NumEthernetCards";
                public const string NumVirtualDisks = "Summary.Config.NumVirtualDisks";
                public const string Template = "Summary.Config.Template";
                public const string Uuid = "Summary.Config.Uuid";
                public const string VmPathName = "Summary.Config.VmPathName";
            }

            /// <summary>
            /// Sub class that contains Vm Hardware
            /// </summary>
            public static class Hardware
            {
                /// <summary>
                /// Paths under Summary.Hardware; names such as CpuMhz and NumNics match
                /// IVsphereHost properties.
                /// </summary>
                public const string Uuid = "Summary.Hardware.Uuid";
                
                public const string CpuMhz = "Summary.Hardware.CpuMhz";

                public const string MemorySize = "Summary.Hardware.MemorySize";

                public const string NumCpuCores = "Summary.Hardware.NumCpuCores";
                public const string NumCpuPkgs = "Summary.Hardware.NumCpuPkgs";
                public const string NumCpuThreads = "Summary.Hardware.NumCpuThreads";
                public const string NumNics = "Summary.Hardware.NumNics";
            }

            /// <summary>
            /// Sub class that contains Vm QuickStats
            /// </summary>
            public static class QuickStats
            {
                /// <summary>
                /// Named like IVsphereHost's OverallCpuUsage, OverallMemoryUsage and Uptime.
                /// </summary>
                public const string OverallCpuUsage = "Summary.QuickStats.OverallCpuUsage";
                public const string OverallMemoryUsage = "Summary.QuickStats.OverallMemoryUsage";
                public const string Uptime = "Summary.QuickStats.Uptime";
            }

            /// <summary>
            /// Sub class that contains Runtime
            /// </summary>
            public static class Runtime
            {
                /// <summary>
                /// Named like IVsphereHost's ConnectionState, InMaintenanceMode and PowerState.
                /// </summary>
                public const string ConnectionState = "Summary.Runtime.ConnectionState";
                public const string InMaintenanceMode = "Summary.Runtime.InMaintenanceMode";
                public const string PowerState = "Summary.Runtime.PowerState";
            }
        }
        #endregion

        #region VM Guest

        /// <summary>
        /// Vm VirtualDisk compatibility mode
        /// </summary>
        public static class VirtualDiskCompatibilityMode
        {
            /// <summary>
            /// Disk compatibility modes in lowercase-first form, named like
            /// IVsphereVirtualDisk.CompatibilityMode.
            /// </summary>
            public const string PhysicalMode = "physicalMode";
            public const string VirtualMode = "virtualMode";
        }
        #endregion

        #region VM guestOs states

        public static class VmGuestOsState
        {
            /// <summary>
            /// Six guest OS state values in camelCase; an ordinal comparison needs the exact case,
            /// for example "notRunning".
            /// </summary>
            public const string Running = "running";
            public const string NotRunning = "notRunning";
            public const string ShuttingDown = "shuttingDown";
            public const string Resetting = "resetting";
            public const string Standby = "standby";
            public const string Unknown = "unknown";
        }

        #endregion

        #region VM power states

        public static class VmPowerState
        {
            /// <summary>
            /// Three VM power states; suspended appears here but not in PowerStateOptions, which
            /// has standBy and unknown instead.
            /// </summary>
            public const string PoweredOff = "poweredOff";
            public const string PoweredOn = "poweredOn";
            public const string Suspended = "suspended";
        }

        #endregion

        #region VM Tools running states

        public static class VmToolsRunningStatus
        {
            /// <summary>
            /// Tools running states; each value is its member name with the first letter
            /// lowercased.
            /// </summary>
            public const string GuestToolsRunning = "guestToolsRunning";
            public const string GuestToolsNotRunning = "guestToolsNotRunning";
            public const string GuestToolsExecutingScripts = "guestToolsExecutingScripts";
        }

        #endregion
    }
}
