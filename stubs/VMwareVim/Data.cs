// Replacement of the VMware.Vim vSphere SDK binding (no registry serves it): the data objects that the
// vSphere library reads and builds, with only the members it calls.
using System;

namespace VMware.Vim
{
    public partial class DynamicData { internal DynamicData Clone() => (DynamicData)MemberwiseClone(); }
    public class OptionValue : DynamicData { public string Key { get; set; } public object Value { get; set; } }
    public class UserSession : DynamicData { public string UserName { get; set; } public string Key { get; set; } }
    public class ServiceContent : DynamicData
    {
        public ManagedObjectReference CustomFieldsManager { get; set; }
        public ManagedObjectReference CustomizationSpecManager { get; set; }
        public ManagedObjectReference VmProvisioningChecker { get; set; }
    }

    public class MethodFault : DynamicData { public LocalizableMessage[] FaultMessage { get; set; } }
    public class LocalizableMessage : DynamicData { public string Key { get; set; } public string Message { get; set; } }
    public class LocalizedMethodFault : DynamicData { public MethodFault Fault { get; set; } public string LocalizedMessage { get; set; } }
    public class TaskInfo : DynamicData { public TaskInfoState State { get; set; } public LocalizedMethodFault Error { get; set; } }

    public class ClusterPowerOnVmResult : DynamicData
    {
        public ClusterAttemptedVmInfo[] Attempted { get; set; }
        public ClusterNotAttemptedVmInfo[] NotAttempted { get; set; }
    }
    public class ClusterAttemptedVmInfo : DynamicData { public ManagedObjectReference Vm { get; set; } public ManagedObjectReference Task { get; set; } }
    public class ClusterNotAttemptedVmInfo : DynamicData { public ManagedObjectReference Vm { get; set; } public LocalizedMethodFault Fault { get; set; } }

    public class CustomFieldDef : DynamicData
    {
        public int Key { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string ManagedObjectType { get; set; }
    }
    public class CustomFieldValue : DynamicData { public int Key { get; set; } }
    public class CustomFieldStringValue : CustomFieldValue { public string Value { get; set; } }
    /// <summary>
    /// This stub has no members, while the real CustomizationSpec carries options, identity, global
    /// IP settings and per-adapter settings.
    /// </summary>
    public class CustomizationSpec : DynamicData { }
    public class CustomizationSpecInfo : DynamicData { public string Name { get; set; } public string Description { get; set; } public string Type { get; set; } }
    public class CustomizationSpecItem : DynamicData { public CustomizationSpecInfo Info { get; set; } public CustomizationSpec Spec { get; set; } }

    // Summaries and infos of the inventory objects.
    public class DatastoreSummary : DynamicData
    {
        public ManagedObjectReference Datastore { get; set; }
        public string Name { get; set; }
        public bool Accessible { get; set; }
        public long Capacity { get; set; }
        public long FreeSpace { get; set; }
        public long? Uncommitted { get; set; }
        public string MaintenanceMode { get; set; }
        public bool? MultipleHostAccess { get; set; }
        public string Type { get; set; }
    }
    public class DatastoreHostMount : DynamicData { public ManagedObjectReference Key { get; set; } }
    public class NetworkSummary : DynamicData
    {
        public ManagedObjectReference Network { get; set; }
        public string Name { get; set; }
        public bool Accessible { get; set; }
        public string IpPoolName { get; set; }
        public int? IpPoolId { get; set; }
    }
    public class DVPortgroupConfigInfo : DynamicData { public string Name { get; set; } public ManagedObjectReference DistributedVirtualSwitch { get; set; } }
    public class DVSConfigInfo : DynamicData { public string Name { get; set; } public string Uuid { get; set; } }
    public class ComputeResourceSummary : DynamicData
    {
        public int EffectiveCpu { get; set; }
        public long EffectiveMemory { get; set; }
        public short NumCpuCores { get; set; }
        public short NumCpuThreads { get; set; }
        public int NumEffectiveHosts { get; set; }
        public int NumHosts { get; set; }
        public int TotalCpu { get; set; }
        public long TotalMemory { get; set; }
    }
    public enum HostSystemConnectionState { connected, notResponding, disconnected }
    public enum HostSystemPowerState { poweredOn, poweredOff, standBy, unknown }
    public class HostListSummary : DynamicData
    {
        public string ManagementServerIp { get; set; }
        public CustomFieldValue[] CustomValue { get; set; }
        public HostListSummaryQuickStats QuickStats { get; set; }
        public HostRuntimeInfo Runtime { get; set; }
        public HostHardwareSummary Hardware { get; set; }
    }
    public class HostListSummaryQuickStats : DynamicData { public int? OverallCpuUsage { get; set; } public int? OverallMemoryUsage { get; set; } public int? Uptime { get; set; } }
    public class HostRuntimeInfo : DynamicData
    {
        public HostSystemConnectionState ConnectionState { get; set; }
        public bool InMaintenanceMode { get; set; }
        public HostSystemPowerState PowerState { get; set; }
    }
    public class HostHardwareSummary : DynamicData
    {
        public string Uuid { get; set; }
        public int CpuMhz { get; set; }
        public long MemorySize { get; set; }
        public short NumCpuCores { get; set; }
        public short NumCpuPkgs { get; set; }
        public short NumCpuThreads { get; set; }
        public int NumNics { get; set; }
    }

    public enum VirtualMachinePowerState { poweredOff, poweredOn, suspended }
    public class VirtualMachineSummary : DynamicData
    {
        public VirtualMachineConfigSummary Config { get; set; }
        public CustomFieldValue[] CustomValue { get; set; }
    }
    public class VirtualMachineConfigSummary : DynamicData
    {
        public string Name { get; set; }
        public bool Template { get; set; }
        public string VmPathName { get; set; }
        public int? MemorySizeMB { get; set; }
        public int? NumCpu { get; set; }
        public int? NumEthernetCards { get; set; }
        public int? NumVirtualDisks { get; set; }
        public string Uuid { get; set; }
        public string InstanceUuid { get; set; }
        public string GuestId { get; set; }
        public string GuestFullName { get; set; }
    }
    public class VirtualMachineConfigInfo : DynamicData
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string Uuid { get; set; }
        public string InstanceUuid { get; set; }
        public bool Template { get; set; }
        public string GuestId { get; set; }
        public string GuestFullName { get; set; }
        public string Annotation { get; set; }
        public VirtualMachineFileInfo Files { get; set; }
        public VirtualHardware Hardware { get; set; }
    }
    public class VirtualHardware : DynamicData
    {
        public int NumCPU { get; set; }
        public int? NumCoresPerSocket { get; set; }
        public int MemoryMB { get; set; }
        public VirtualDevice[] Device { get; set; }
    }
    public class VirtualMachineFileInfo : DynamicData { public string VmPathName { get; set; } }
    public class VirtualMachineRuntimeInfo : DynamicData { public VirtualMachinePowerState PowerState { get; set; } public ManagedObjectReference Host { get; set; } }
    public class GuestInfo : DynamicData
    {
        public string AppHeartbeatStatus { get; set; }
        public string GuestFamily { get; set; }
        public string GuestFullName { get; set; }
        public string GuestId { get; set; }
        public bool? GuestKernelCrashed { get; set; }
        public bool? GuestOperationsReady { get; set; }
        public string GuestState { get; set; }
        public bool? GuestStateChangeSupported { get; set; }
        public string HostName { get; set; }
        public bool? InteractiveGuestOperationsReady { get; set; }
        public string IpAddress { get; set; }
        public GuestNicInfo[] Net { get; set; }
        public string ToolsRunningStatus { get; set; }
        public string ToolsVersion { get; set; }
        public string ToolsVersionStatus2 { get; set; }
    }
    public class GuestNicInfo : DynamicData { public NetIpConfigInfo IpConfig { get; set; } }
    public class NetIpConfigInfo : DynamicData { public NetIpConfigInfoIpAddress[] IpAddress { get; set; } }
    public class NetIpConfigInfoIpAddress : DynamicData { public string IpAddress { get; set; } }
    public enum VirtualMachineSnapshotState { poweredOff, poweredOn, suspended }
    public class VirtualMachineSnapshotInfo : DynamicData
    {
        public ManagedObjectReference CurrentSnapshot { get; set; }
        public VirtualMachineSnapshotTree[] RootSnapshotList { get; set; }
    }
    public class VirtualMachineSnapshotTree : DynamicData
    {
        public ManagedObjectReference Snapshot { get; set; }
        public ManagedObjectReference Vm { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public DateTime CreateTime { get; set; }
        public VirtualMachinePowerState State { get; set; }
        public bool Quiesced { get; set; }
        public string BackupManifest { get; set; }
        public VirtualMachineSnapshotTree[] ChildSnapshotList { get; set; }
    }

    // Devices and their backings.
    public class Description : DynamicData { public string Label { get; set; } public string Summary { get; set; } }
    public class VirtualDeviceConnectInfo : DynamicData
    {
        public bool StartConnected { get; set; }
        public bool AllowGuestControl { get; set; }
        public bool Connected { get; set; }
        public string Status { get; set; }
    }
    public class VirtualDevice : DynamicData
    {
        public int Key { get; set; }
        public Description DeviceInfo { get; set; }
        public VirtualDeviceBackingInfo Backing { get; set; }
        public VirtualDeviceConnectInfo Connectable { get; set; }
        public int? ControllerKey { get; set; }
        public int? UnitNumber { get; set; }
    }
    public class VirtualController : VirtualDevice { public int BusNumber { get; set; } public int[] Device { get; set; } }
    public enum VirtualSCSISharing { noSharing, physicalSharing, virtualSharing }
    public class VirtualSCSIController : VirtualController { public VirtualSCSISharing SharedBus { get; set; } public int? ScsiCtlrUnitNumber { get; set; } }
    public class ParaVirtualSCSIController : VirtualSCSIController { }
    public class VirtualBusLogicController : VirtualSCSIController { }
    public class VirtualLsiLogicController : VirtualSCSIController { }
    public class VirtualLsiLogicSASController : VirtualSCSIController { }
    public class VirtualIDEController : VirtualController { }
    public class VirtualCdrom : VirtualDevice { }
    public class VirtualDisk : VirtualDevice
    {
        public long CapacityInKB { get; set; }
        public long? CapacityInBytes { get; set; }
        public string DiskObjectId { get; set; }
    }
    public class VirtualEthernetCard : VirtualDevice { public string AddressType { get; set; } public string MacAddress { get; set; } }
    public class VirtualE1000 : VirtualEthernetCard { }
    public class VirtualE1000e : VirtualEthernetCard { }
    public class VirtualPCNet32 : VirtualEthernetCard { }
    public class VirtualVmxnet : VirtualEthernetCard { }
    public class VirtualVmxnet2 : VirtualVmxnet { }
    public class VirtualVmxnet3 : VirtualVmxnet { }
    public class VirtualDeviceBackingInfo : DynamicData { }
    public class VirtualDeviceFileBackingInfo : VirtualDeviceBackingInfo
    {
        public string FileName { get; set; }
        public ManagedObjectReference Datastore { get; set; }
        public string BackingObjectId { get; set; }
    }
    public class VirtualDeviceDeviceBackingInfo : VirtualDeviceBackingInfo { public string DeviceName { get; set; } public bool? UseAutoDetect { get; set; } }
    public class VirtualDeviceRemoteDeviceBackingInfo : VirtualDeviceBackingInfo { public string DeviceName { get; set; } public bool? UseAutoDetect { get; set; } }
    public class VirtualCdromIsoBackingInfo : VirtualDeviceFileBackingInfo { }
    public class VirtualCdromAtapiBackingInfo : VirtualDeviceDeviceBackingInfo { }
    public class VirtualCdromRemotePassthroughBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { public bool Exclusive { get; set; } }
    public class VirtualDiskFlatVer1BackingInfo : VirtualDeviceFileBackingInfo { public string DiskMode { get; set; } }
    public class VirtualDiskFlatVer2BackingInfo : VirtualDeviceFileBackingInfo
    {
        public string DiskMode { get; set; }
        public string Uuid { get; set; }
        public bool? ThinProvisioned { get; set; }
        public bool? EagerlyScrub { get; set; }
    }
    public class VirtualDiskSparseVer1BackingInfo : VirtualDeviceFileBackingInfo { public string DiskMode { get; set; } }
    public class VirtualDiskSparseVer2BackingInfo : VirtualDeviceFileBackingInfo { public string DiskMode { get; set; } public string Uuid { get; set; } }
    public class VirtualDiskSeSparseBackingInfo : VirtualDeviceFileBackingInfo { public string DiskMode { get; set; } public string Uuid { get; set; } }
    public class VirtualDiskRawDiskMappingVer1BackingInfo : VirtualDeviceFileBackingInfo
    {
        public string DiskMode { get; set; }
        public string Uuid { get; set; }
        public string CompatibilityMode { get; set; }
    }
    public class VirtualDiskRawDiskVer2BackingInfo : VirtualDeviceDeviceBackingInfo { public string Uuid { get; set; } }
    public class VirtualDiskPartitionedRawDiskVer2BackingInfo : VirtualDiskRawDiskVer2BackingInfo { }
    public class VirtualEthernetCardNetworkBackingInfo : VirtualDeviceDeviceBackingInfo { public ManagedObjectReference Network { get; set; } }
    public class VirtualEthernetCardDistributedVirtualPortBackingInfo : VirtualDeviceBackingInfo { public DistributedVirtualSwitchPortConnection Port { get; set; } }
    public class DistributedVirtualSwitchPortConnection : DynamicData { public string SwitchUuid { get; set; } public string PortgroupKey { get; set; } }

    public enum VirtualDeviceConfigSpecOperation { add, remove, edit }
    public enum VirtualDeviceConfigSpecFileOperation { create, destroy, replace }
    public class VirtualDeviceConfigSpec : DynamicData
    {
        public VirtualDeviceConfigSpecOperation? Operation { get; set; }
        public VirtualDeviceConfigSpecFileOperation? FileOperation { get; set; }
        public VirtualDevice Device { get; set; }
    }
    public class VirtualMachineConfigSpec : DynamicData
    {
        public string Name { get; set; }
        public string Annotation { get; set; }
        public string GuestId { get; set; }
        public int? NumCPUs { get; set; }
        public int? NumCoresPerSocket { get; set; }
        public long? MemoryMB { get; set; }
        public VirtualMachineFileInfo Files { get; set; }
        public VirtualDeviceConfigSpec[] DeviceChange { get; set; }
    }
    public class VirtualMachineRelocateSpec : DynamicData
    {
        public ManagedObjectReference Folder { get; set; }
        public ManagedObjectReference Datastore { get; set; }
        public ManagedObjectReference Pool { get; set; }
        public ManagedObjectReference Host { get; set; }
        public VirtualMachineRelocateSpecDiskLocator[] Disk { get; set; }
    }
    public class VirtualMachineRelocateSpecDiskLocator : DynamicData
    {
        public int DiskId { get; set; }
        public ManagedObjectReference Datastore { get; set; }
        public VirtualDeviceBackingInfo DiskBackingInfo { get; set; }
    }
    public class VirtualMachineCloneSpec : DynamicData
    {
        public VirtualMachineRelocateSpec Location { get; set; }
        public bool Template { get; set; }
        public bool PowerOn { get; set; }
        public CustomizationSpec Customization { get; set; }
    }

    // Environment browser answers.
    public class ConfigTarget : DynamicData
    {
        public VirtualMachineDatastoreInfo[] Datastore { get; set; }
        public VirtualMachineNetworkInfo[] Network { get; set; }
    }
    public class VirtualMachineDatastoreInfo : DynamicData { public string Name { get; set; } public DatastoreSummary Datastore { get; set; } }
    public class VirtualMachineNetworkInfo : DynamicData { public string Name { get; set; } public NetworkSummary Network { get; set; } }
    public class VirtualMachineConfigOption : DynamicData
    {
        public GuestOsDescriptor[] GuestOSDescriptor { get; set; }
        public VirtualHardwareOption HardwareOptions { get; set; }
        public VirtualDevice[] DefaultDevice { get; set; }
    }
    public class GuestOsDescriptor : DynamicData
    {
        public string Id { get; set; }
        public string Family { get; set; }
        public string FullName { get; set; }
        public string SupportLevel { get; set; }
        public string RecommendedEthernetCard { get; set; }
        public string RecommendedSCSIController { get; set; }
        public string[] SupportedDiskControllerList { get; set; }
        public string[] SupportedEthernetCard { get; set; }
    }
    public class VirtualHardwareOption : DynamicData { public VirtualDeviceOption[] VirtualDeviceOption { get; set; } }
    public class VirtualDeviceOption : DynamicData
    {
        public string Type { get; set; }
        public VirtualDeviceBackingOption[] BackingOption { get; set; }
        public VirtualDeviceConnectOption ConnectOption { get; set; }
    }
    /// <summary>
    /// This stub has no members, while the real connect option tells whether start-connected and
    /// guest control are supported.
    /// </summary>
    public class VirtualDeviceConnectOption : DynamicData { }
    public class VirtualDeviceBackingOption : DynamicData { public string Type { get; set; } }
    public class BoolOption : DynamicData { public bool Supported { get; set; } public bool DefaultValue { get; set; } }
    public class ElementDescription : Description { public string Key { get; set; } }
    public class ChoiceOption : DynamicData { public ElementDescription[] ChoiceInfo { get; set; } public int? DefaultIndex { get; set; } }
    public class VirtualEthernetCardOption : VirtualDeviceOption
    {
        public bool Deprecated { get; set; }
        public BoolOption WakeOnLanEnabled { get; set; }
        public ChoiceOption MacType { get; set; }
    }
    public class HostDatastoreBrowserSearchSpec : DynamicData { public string[] MatchPattern { get; set; } public bool? SearchCaseInsensitive { get; set; } }
    public class HostDatastoreBrowserSearchResults : DynamicData { public string FolderPath { get; set; } public FileInfo[] File { get; set; } }
    public class FileInfo : DynamicData { public string Path { get; set; } }
}
