using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;

namespace Evmeto.IntegrationPack.Vmware.Vsphere
{
    /// <summary>
    /// Different strings used in the Integration Pack's Run Book activities.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Primary key for the Integration Pack.
        /// </summary>
        public const string EvmetoVmwareVsphereIp = "Evmeto.Vmware.Vsphere.IP";

        /// <summary>
        /// Activity name for Create VM.
        /// </summary>
        public const string CreateVm = "Create VM";

        /// <summary>
        /// Activity name for Update VM.
        /// </summary>
        public const string UpdateVm = "Update VM";

        /// <summary>
        /// Activity name for Create VM From Template.
        /// </summary>
        public const string CreateVmFromTemplate = "Create VM From Template";

        /// <summary>
        /// Activity name for Delete VM.
        /// </summary>
        public const string DeleteVm = "Delete VM";

        /// <summary>
        /// Activity name for Set Custom Attribute.
        /// </summary>
        public const string SetCustomAttribute = "Set Custom Attribute";

        /// <summary>
        /// Activity name for Get Custom Attribute.
        /// </summary>
        public const string GetCustomAttribute = "Get Custom Attribute";

        /// <summary>
        /// Activity name for Start VM.
        /// </summary>
        public const string StartVm = "Start VM";

        /// <summary>
        /// Activity name for Stop VM.
        /// </summary>
        public const string StopVm = "Stop VM";

        /// <summary>
        /// Activity name for Suspend VM.
        /// </summary>
        public const string SuspendVm = "Suspend VM";

        /// <summary>
        /// Activity name for Restart VM.
        /// </summary>
        public const string RestartVm = "Restart VM";

        /// <summary>
        /// Activity name for Get VM Status.
        /// </summary>
        public const string GetVmStatus = "Get VM Status";

        /// <summary>
        /// Activity name for Get vSphere Object.
        /// </summary>
        public const string GetVsphereObject = "Get vSphere Object";

        /// <summary>
        /// Input name for Object Type.
        /// </summary>
        public const string ObjectType = "Object Type";

        /// <summary>
        /// Input name for Update.
        /// </summary>
        public const string Update = "Update";

        /// <summary>
        /// Activity name for Add VM Device.
        /// </summary>
        public const string AddVmDevice = "Add VM Device";

        /// <summary>
        /// Activity name for Move VM.
        /// </summary>
        public const string MoveVm = "Move VM";

        /// <summary>
        /// Group name for VMware vSphere Configuration.
        /// </summary>
        public const string VmwareVsphereConfiguration = "VMware vSphere Configuration";

        /// <summary>
        /// Input name for Configuration.
        /// </summary>
        public const string Configuration = "Configuration";

        /// <summary>
        /// Input name for Configuration Name.
        /// </summary>
        public const string ConfigurationName = "Configuration Name";

        /// <summary>
        /// Input name for Configuration Name 1.
        /// </summary>
        public const string ConfigurationName1 = "Configuration Name 1";

        /// <summary>
        /// Input name for Configuration Name 2.
        /// </summary>
        public const string ConfigurationName2 = "Configuration Name 2";

        /// <summary>
        /// Input name for Configuration Name 3.
        /// </summary>
        public const string ConfigurationName3 = "Configuration Name 3";

        /// <summary>
        /// Input name for Configuration Name 4.
        /// </summary>
        public const string ConfigurationName4 = "Configuration Name 4";

        /// <summary>
        /// Input name for Configuration Name 5.
        /// </summary>
        public const string ConfigurationName5 = "Configuration Name 5";

        /// <summary>
        /// Input name for Configuration Name 6.
        /// </summary>
        public const string ConfigurationName6 = "Configuration Name 6";

        /// <summary>
        /// Input name for Configuration Name 7.
        /// </summary>
        public const string ConfigurationName7 = "Configuration Name 7";

        /// <summary>
        /// Input name for Configuration Name 8.
        /// </summary>
        public const string ConfigurationName8 = "Configuration Name 8";

        /// <summary>
        /// Input name for Configuration Name 9.
        /// </summary>
        public const string ConfigurationName9 = "Configuration Name 9";

        /// <summary>
        /// Input name for User Name.
        /// </summary>
        public const string UserName = "User Name";

        /// <summary>
        /// Input name for User Name 1.
        /// </summary>
        public const string UserName1 = "User Name 1";

        /// <summary>
        /// Input name for User Name 2.
        /// </summary>
        public const string UserName2 = "User Name 2";

        /// <summary>
        /// Input name for User Name 3.
        /// </summary>
        public const string UserName3 = "User Name 3";

        /// <summary>
        /// Input name for User Name 4.
        /// </summary>
        public const string UserName4 = "User Name 4";

        /// <summary>
        /// Input name for User Name 5.
        /// </summary>
        public const string UserName5 = "User Name 5";

        /// <summary>
        /// Input name for User Name 6.
        /// </summary>
        public const string UserName6 = "User Name 6";

        /// <summary>
        /// Input name for User Name 7.
        /// </summary>
        public const string UserName7 = "User Name 7";

        /// <summary>
        /// Input name for User Name 8.
        /// </summary>
        public const string UserName8 = "User Name 8";

        /// <summary>
        /// Input name for User Name 9.
        /// </summary>
        public const string UserName9 = "User Name 9";

        /// <summary>
        /// Input name for Password.
        /// </summary>
        public const string Password = "Password";

        /// <summary>
        /// Input name for Password 1.
        /// </summary>
        public const string Password1 = "Password 1";

        /// <summary>
        /// Input name for Password 2.
        /// </summary>
        public const string Password2 = "Password 2";

        /// <summary>
        /// Input name for Password 3.
        /// </summary>
        public const string Password3 = "Password 3";

        /// <summary>
        /// Input name for Password 4.
        /// </summary>
        public const string Password4 = "Password 4";

        /// <summary>
        /// Input name for Password 5.
        /// </summary>
        public const string Password5 = "Password 5";

        /// <summary>
        /// Input name for Password 6.
        /// </summary>
        public const string Password6 = "Password 6";

        /// <summary>
        /// Input name for Password 7.
        /// </summary>
        public const string Password7 = "Password 7";

        /// <summary>
        /// Input name for Password 8.
        /// </summary>
        public const string Password8 = "Password 8";

        /// <summary>
        /// Input name for Password 9.
        /// </summary>
        public const string Password9 = "Password 9";

        /// <summary>
        /// Input name for Server.
        /// </summary>
        public const string Server = "Server";

        /// <summary>
        /// Input name for Protocol.
        /// </summary>
        public const string Protocol = "Protocol";

        /// <summary>
        /// Input name for Port.
        /// </summary>
        public const string Port = "Port";

        /// <summary>
        /// Input name for Server URL.
        /// </summary>
        public const string ServerUrl = "Server URL";

        /// <summary>
        /// Input name for Server URL 1.
        /// </summary>
        public const string ServerUrl1 = "Server URL 1";

        /// <summary>
        /// Input name for Server URL 2.
        /// </summary>
        public const string ServerUrl2 = "Server URL 2";

        /// <summary>
        /// Input name for Server URL 3.
        /// </summary>
        public const string ServerUrl3 = "Server URL 3";

        /// <summary>
        /// Input name for Server URL 4.
        /// </summary>
        public const string ServerUrl4 = "Server URL 4";

        /// <summary>
        /// Input name for Server URL 5.
        /// </summary>
        public const string ServerUrl5 = "Server URL 5";

        /// <summary>
        /// Input name for Server URL 6.
        /// </summary>
        public const string ServerUrl6 = "Server URL 6";

        /// <summary>
        /// Input name for Server URL 7.
        /// </summary>
        public const string ServerUrl7 = "Server URL 7";

        /// <summary>
        /// Input name for Server URL 8.
        /// </summary>
        public const string ServerUrl8 = "Server URL 8";

        /// <summary>
        /// Input name for Server URL 9.
        /// </summary>
        public const string ServerUrl9 = "Server URL 9";

        /// <summary>
        /// Input name for Skip Certificate Validation.
        /// </summary>
        public const string SkipCertificateValidation = "Skip Certificate Validation";

        /// <summary>
        /// Input name for vROps User Name.
        /// </summary>
        public const string VropsUserName = "vROps User Name";

        /// <summary>
        /// Input name for vROps User Name 1.
        /// </summary>
        public const string VropsUserName1 = "vROps User Name 1";

        /// <summary>
        /// Input name for vROps User Name 2.
        /// </summary>
        public const string VropsUserName2 = "vROps User Name 2";

        /// <summary>
        /// Input name for vROps User Name 3.
        /// </summary>
        public const string VropsUserName3 = "vROps User Name 3";

        /// <summary>
        /// Input name for vROps User Name 4.
        /// </summary>
        public const string VropsUserName4 = "vROps User Name 4";

        /// <summary>
        /// Input name for vROps User Name 5.
        /// </summary>
        public const string VropsUserName5 = "vROps User Name 5";

        /// <summary>
        /// Input name for vROps User Name 6.
        /// </summary>
        public const string VropsUserName6 = "vROps User Name 6";

        /// <summary>
        /// Input name for vROps User Name 7.
        /// </summary>
        public const string VropsUserName7 = "vROps User Name 7";

        /// <summary>
        /// Input name for vROps User Name 8.
        /// </summary>
        public const string VropsUserName8 = "vROps User Name 8";

        /// <summary>
        /// Input name for vROps User Name 9.
        /// </summary>
        public const string VropsUserName9 = "vROps User Name 9";

        /// <summary>
        /// Input name for vROps Password.
        /// </summary>
        public const string VropsPassword = "vROps Password";

        /// <summary>
        /// Input name for vROps Password 1.
        /// </summary>
        public const string VropsPassword1 = "vROps Password 1";

        /// <summary>
        /// Input name for vROps Password 2.
        /// </summary>
        public const string VropsPassword2 = "vROps Password 2";

        /// <summary>
        /// Input name for vROps Password 3.
        /// </summary>
        public const string VropsPassword3 = "vROps Password 3";

        /// <summary>
        /// Input name for vROps Password 4.
        /// </summary>
        public const string VropsPassword4 = "vROps Password 4";

        /// <summary>
        /// Input name for vROps Password 5.
        /// </summary>
        public const string VropsPassword5 = "vROps Password 5";

        /// <summary>
        /// Input name for vROps Password 6.
        /// </summary>
        public const string VropsPassword6 = "vROps Password 6";

        /// <summary>
        /// Input name for vROps Password 7.
        /// </summary>
        public const string VropsPassword7 = "vROps Password 7";

        /// <summary>
        /// Input name for vROps Password 8.
        /// </summary>
        public const string VropsPassword8 = "vROps Password 8";

        /// <summary>
        /// Input name for vROps Password 9.
        /// </summary>
        public const string VropsPassword9 = "vROps Password 9";

        /// <summary>
        /// Input name for vROps Server.
        /// </summary>
        public const string VropsServer = "vROps Server";

        /// <summary>
        /// Input name for vROps Server 1.
        /// </summary>
        public const string VropsServer1 = "vROps Server 1";

        /// <summary>
        /// Input name for vROps Server 2.
        /// </summary>
        public const string VropsServer2 = "vROps Server 2";

        /// <summary>
        /// Input name for vROps Server 3.
        /// </summary>
        public const string VropsServer3 = "vROps Server 3";

        /// <summary>
        /// Input name for vROps Server 4.
        /// </summary>
        public const string VropsServer4 = "vROps Server 4";

        /// <summary>
        /// Input name for vROps Server 5.
        /// </summary>
        public const string VropsServer5 = "vROps Server 5";

        /// <summary>
        /// Input name for vROps Server 6.
        /// </summary>
        public const string VropsServer6 = "vROps Server 6";

        /// <summary>
        /// Input name for vROps Server 7.
        /// </summary>
        public const string VropsServer7 = "vROps Server 7";

        /// <summary>
        /// Input name for vROps Server 8.
        /// </summary>
        public const string VropsServer8 = "vROps Server 8";

        /// <summary>
        /// Input name for vROps Server 9.
        /// </summary>
        public const string VropsServer9 = "vROps Server 9";

        /// <summary>
        /// Input name for vROps Port.
        /// </summary>
        public const string VropsPort = "vROps Port";

        /// <summary>
        /// Input name for vROps Authentication Source.
        /// </summary>
        public const string VropsAuthenticationSource = "vROps Authentication Source";

        /// <summary>
        /// Input name for vROps Authentication Source 1.
        /// </summary>
        public const string VropsAuthenticationSource1 = "vROps Authentication Source 1";

        /// <summary>
        /// Input name for vROps Authentication Source 2.
        /// </summary>
        public const string VropsAuthenticationSource2 = "vROps Authentication Source 2";

        /// <summary>
        /// Input name for vROps Authentication Source 3.
        /// </summary>
        public const string VropsAuthenticationSource3 = "vROps Authentication Source 3";

        /// <summary>
        /// Input name for vROps Authentication Source 4.
        /// </summary>
        public const string VropsAuthenticationSource4 = "vROps Authentication Source 4";

        /// <summary>
        /// Input name for vROps Authentication Source 5.
        /// </summary>
        public const string VropsAuthenticationSource5 = "vROps Authentication Source 5";

        /// <summary>
        /// Input name for vROps Authentication Source 6.
        /// </summary>
        public const string VropsAuthenticationSource6 = "vROps Authentication Source 6";

        /// <summary>
        /// Input name for vROps Authentication Source 7.
        /// </summary>
        public const string VropsAuthenticationSource7 = "vROps Authentication Source 7";

        /// <summary>
        /// Input name for vROps Authentication Source 8.
        /// </summary>
        public const string VropsAuthenticationSource8 = "vROps Authentication Source 8";

        /// <summary>
        /// Input name for vROps Authentication Source 9.
        /// </summary>
        public const string VropsAuthenticationSource9 = "vROps Authentication Source 9";

        /// <summary>
        /// Input name for vSphere User Name.
        /// </summary>
        public const string VsphereUserName = "vSphere User Name";

        /// <summary>
        /// Input name for vSphere User Name 1.
        /// </summary>
        public const string VsphereUserName1 = "vSphere User Name 1";

        /// <summary>
        /// Input name for vSphere User Name 2.
        /// </summary>
        public const string VsphereUserName2 = "vSphere User Name 2";

        /// <summary>
        /// Input name for vSphere User Name 3.
        /// </summary>
        public const string VsphereUserName3 = "vSphere User Name 3";

        /// <summary>
        /// Input name for vSphere User Name 4.
        /// </summary>
        public const string VsphereUserName4 = "vSphere User Name 4";

        /// <summary>
        /// Input name for vSphere User Name 5.
        /// </summary>
        public const string VsphereUserName5 = "vSphere User Name 5";

        /// <summary>
        /// Input name for vSphere User Name 6.
        /// </summary>
        public const string VsphereUserName6 = "vSphere User Name 6";

        /// <summary>
        /// Input name for vSphere User Name 7.
        /// </summary>
        public const string VsphereUserName7 = "vSphere User Name 7";

        /// <summary>
        /// Input name for vSphere User Name 8.
        /// </summary>
        public const string VsphereUserName8 = "vSphere User Name 8";

        /// <summary>
        /// Input name for vSphere User Name 9.
        /// </summary>
        public const string VsphereUserName9 = "vSphere User Name 9";

        /// <summary>
        /// Input name for vSphere Password.
        /// </summary>
        public const string VspherePassword = "vSphere Password";

        /// <summary>
        /// Input name for vSphere Password 1.
        /// </summary>
        public const string VspherePassword1 = "vSphere Password 1";

        /// <summary>
        /// Input name for vSphere Password 2.
        /// </summary>
        public const string VspherePassword2 = "vSphere Password 2";

        /// <summary>
        /// Input name for vSphere Password 3.
        /// </summary>
        public const string VspherePassword3 = "vSphere Password 3";

        /// <summary>
        /// Input name for vSphere Password 4.
        /// </summary>
        public const string VspherePassword4 = "vSphere Password 4";

        /// <summary>
        /// Input name for vSphere Password 5.
        /// </summary>
        public const string VspherePassword5 = "vSphere Password 5";

        /// <summary>
        /// Input name for vSphere Password 6.
        /// </summary>
        public const string VspherePassword6 = "vSphere Password 6";

        /// <summary>
        /// Input name for vSphere Password 7.
        /// </summary>
        public const string VspherePassword7 = "vSphere Password 7";

        /// <summary>
        /// Input name for vSphere Password 8.
        /// </summary>
        public const string VspherePassword8 = "vSphere Password 8";

        /// <summary>
        /// Input name for vSphere Password 9.
        /// </summary>
        public const string VspherePassword9 = "vSphere Password 9";

        /// <summary>
        /// Input name for vSphere Server.
        /// </summary>
        public const string VsphereServer = "vSphere Server";

        /// <summary>
        /// Input name for vSphere Server 1.
        /// </summary>
        public const string VsphereServer1 = "vSphere Server 1";

        /// <summary>
        /// Input name for vSphere Server 2.
        /// </summary>
        public const string VsphereServer2 = "vSphere Server 2";

        /// <summary>
        /// Input name for vSphere Server 3.
        /// </summary>
        public const string VsphereServer3 = "vSphere Server 3";

        /// <summary>
        /// Input name for vSphere Server 4.
        /// </summary>
        public const string VsphereServer4 = "vSphere Server 4";

        /// <summary>
        /// Input name for vSphere Server 5.
        /// </summary>
        public const string VsphereServer5 = "vSphere Server 5";

        /// <summary>
        /// Input name for vSphere Server 6.
        /// </summary>
        public const string VsphereServer6 = "vSphere Server 6";

        /// <summary>
        /// Input name for vSphere Server 7.
        /// </summary>
        public const string VsphereServer7 = "vSphere Server 7";

        /// <summary>
        /// Input name for vSphere Server 8.
        /// </summary>
        public const string VsphereServer8 = "vSphere Server 8";

        /// <summary>
        /// Input name for vSphere Server 9.
        /// </summary>
        public const string VsphereServer9 = "vSphere Server 9";

        /// <summary>
        /// Input name for vSphere Port.
        /// </summary>
        public const string VspherePort = "vSphere Port";

        /// <summary>
        /// Input name for vSphere Protocol.
        /// </summary>
        public const string VsphereProtocol = "vSphere Protocol";

        /// <summary>
        /// Input name for vSphere Security Protocol.
        /// </summary>
        public const string VsphereSecurityProtocol = "vSphere Security Protocol";

        /// <summary>
        /// Input name for vROps Security Protocol.
        /// </summary>
        public const string VropsSecurityProtocol = "vROps Security Protocol";

        /// <summary>
        /// Input name for VM (MOR).
        /// </summary>
        public const string VmMor = "VM (MOR)";

        /// <summary>
        /// Input name for Host ID (MOR).
        /// </summary>
        public const string HostId = "Host ID (MOR)";

        /// <summary>
        /// Input name for Datacenter (MOR).
        /// </summary>
        public const string DatacenterMor = "Datacenter (MOR)";

        /// <summary>
        /// Input name for Task State.
        /// </summary>
        public const string TaskState = "Task State";

        /// <summary>
        /// Input name for Override Automation Level.
        /// </summary>
        public const string OverrideAutomationLevel = "Override Automation Level";

        /// <summary>
        /// Input name for Reserve Resources.
        /// </summary>
        public const string ReserveResources = "Reserve Resources";

        /// <summary>
        /// Input name for Shutdown Guest OS.
        /// </summary>
        public const string ShutdownGuestOs = "Shutdown Guest OS";

        /// <summary>
        /// Input name for Wait for VM Powered Off.
        /// </summary>
        public const string WaitForVmPoweredOff = "Wait for VM Powered Off";

        /// <summary>
        /// Input name for Wait Timeout (seconds).
        /// </summary>
        public const string WaitTimeoutSeconds = "Wait Timeout (seconds)";

        /// <summary>
        /// Input name for Wait Interval (milliseconds).
        /// </summary>
        public const string WaitIntervalMilliseconds = "Wait Interval (milliseconds)";

        /// <summary>
        /// Input name for Reboot Guest OS.
        /// </summary>
        public const string RebootGuestOs = "Reboot Guest OS";

        /// <summary>
        /// Input name for Wait For.
        /// </summary>
        public const string WaitFor = "Wait For";

        /// <summary>
        /// Input name for VM Power State.
        /// </summary>
        public const string VmPowerState = "VM Power State";

        /// <summary>
        /// Input name for VM Guest OS State.
        /// </summary>
        public const string VmGuestOsState = "VM Guest OS State";

        /// <summary>
        /// Input name for VM Tools Running Staus.
        /// </summary>
        public const string VmToolsRunningStatus = "VM Tools Running Staus";

        /// <summary>
        /// Input name for Delete Type.
        /// </summary>
        public const string DeleteType = "Delete Type";

        /// <summary>
        /// Input name for VM Name.
        /// </summary>
        public const string VmName = "VM Name";

        /// <summary>
        /// Input name for Memory (MB).
        /// </summary>
        public const string MemoryMb = "Memory (MB)";

        /// <summary>
        /// Input name for Total Number of Cores.
        /// </summary>
        public const string TotalNumberOfCores = "Total Number of Cores";

        /// <summary>
        /// Input name for Number of Cores Per Socket.
        /// </summary>
        public const string NumberOfCoresPerSocket = "Number of Cores Per Socket";

        /// <summary>
        /// Input name for Guest OS ID.
        /// </summary>
        public const string GuestOsId = "Guest OS ID";

        /// <summary>
        /// Input name for Datacenter.
        /// </summary>
        public const string Datacenter = "Datacenter";

        /// <summary>
        /// Input name for Folder.
        /// </summary>
        public const string Folder = "Folder";

        /// <summary>
        /// Input name for Datastore.
        /// </summary>
        public const string Datastore = "Datastore";

        /// <summary>
        /// Input name for Network (MOR).
        /// </summary>
        public const string NetworkMor = "Network (MOR)";

        /// <summary>
        /// Input name for NIC Type.
        /// </summary>
        public const string NicType = "NIC Type";

        /// <summary>
        /// Input name for Disk Size (MB).
        /// </summary>
        public const string DiskSizeMb = "Disk Size (MB)";

        /// <summary>
        /// Input name for Disk Provisioning.
        /// </summary>
        public const string DiskProvisioning = "Disk Provisioning";

        /// <summary>
        /// Input name for VM Template (MOR).
        /// </summary>
        public const string VmTemplateMor = "VM Template (MOR)";

        /// <summary>
        /// Input name for Folder (MOR).
        /// </summary>
        public const string FolderMor = "Folder (MOR)";


        /// <summary>
        /// Input name for Datastore (MOR).
        /// </summary>
        public const string DatastoreMor = "Datastore (MOR)";

        /// <summary>
        /// Input name for Host (MOR).
        /// </summary>
        public const string HostMor = "Host (MOR)";

        /// <summary>
        /// Input name for Resource Pool (MOR).
        /// </summary>
        public const string ResourcePoolMor = "Resource Pool (MOR)";

        /// <summary>
        /// Input name for Name.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Input name for MOR.
        /// </summary>
        public const string Mor = "MOR";

        /// <summary>
        /// Input name for Child Types.
        /// </summary>
        public const string ChildTypes = "Child Types";

        /// <summary>
        /// Input name for Parent Name.
        /// </summary>
        public const string ParentName = "Parent Name";

        /// <summary>
        /// Input name for Parent Type.
        /// </summary>
        public const string ParentType = "Parent Type";

        /// <summary>
        /// Input name for Parent (MOR).
        /// </summary>
        public const string ParentMor = "Parent (MOR)";

        /// <summary>
        /// Input name for Count.
        /// </summary>
        public const string Count = "Count";

        /// <summary>
        /// Input name for Path.
        /// </summary>
        public const string Path = "Path";

        /// <summary>
        /// Input name for Datastores (MOR).
        /// </summary>
        public const string DatastoresMor = "Datastores (MOR)";

        /// <summary>
        /// Input name for Networks (MOR).
        /// </summary>
        public const string NetworksMor = "Networks (MOR)";

        /// <summary>
        /// Input name for Owner (MOR).
        /// </summary>
        public const string OwnerMor = "Owner (MOR)";

        /// <summary>
        /// Input name for Owner Type.
        /// </summary>
        public const string OwnerType = "Owner Type";

        /// <summary>
        /// Input name for Guest OS.
        /// </summary>
        public const string GuestOs = "Guest OS";

        /// <summary>
        /// Input name for Parent VApp.
        /// </summary>
        public const string ParentVappMor = "Parent VApp";

        /// <summary>
        /// Input name for Instance UUID.
        /// </summary>
        public const string InstanceUuid = "Instance UUID";

        /// <summary>
        /// Input name for Number of CPUs.
        /// </summary>
        public const string NumberOfCpus = "Number of CPUs";

        /// <summary>
        /// Input name for Number of NICs.
        /// </summary>
        public const string NumberOfNics = "Number of NICs";

        /// <summary>
        /// Input name for Is Template.
        /// </summary>
        public const string IsTemplate = "Is Template";

        /// <summary>
        /// Input name for UUID.
        /// </summary>
        public const string Uuid = "UUID";

        /// <summary>
        /// Input name for VMX Path.
        /// </summary>
        public const string VmxPath = "VMX Path";

        /// <summary>
        /// Input name for Version.
        /// </summary>
        public const string Version = "Version";

        /// <summary>
        /// Input name for Hosts (MOR).
        /// </summary>
        public const string HostsMor = "Hosts (MOR)";

        /// <summary>
        /// Input name for Accessible.
        /// </summary>
        public const string Accessible = "Accessible";

        /// <summary>
        /// Input name for Capacity (bytes).
        /// </summary>
        public const string CapacityBytes = "Capacity (bytes)";

        /// <summary>
        /// Input name for Free Space (bytes).
        /// </summary>
        public const string FreeSpaceBytes = "Free Space (bytes)";

        /// <summary>
        /// Input name for Uncommitted (bytes).
        /// </summary>
        public const string UncommittedBytes = "Uncommitted (bytes)";

        /// <summary>
        /// Input name for Maintenance Mode.
        /// </summary>
        public const string MaintenanceMode = "Maintenance Mode";

        /// <summary>
        /// Input name for In Maintenance Mode.
        /// </summary>
        public const string InMaintenanceMode = "In Maintenance Mode";

        /// <summary>
        /// Input name for Multiple Host Access.
        /// </summary>
        public const string MultipleHostAccess = "Multiple Host Access";

        /// <summary>
        /// Input name for Type.
        /// </summary>
        public const string Type = "Type";

        /// <summary>
        /// Input name for Backing Type.
        /// </summary>
        public const string BackingType = "Backing Type";

        /// <summary>
        /// Input name for Management Server IP Address.
        /// </summary>
        public const string ManagementServerIpAddress = "Management Server IP Address";

        /// <summary>
        /// Input name for Overall Status.
        /// </summary>
        public const string OverallStatus = "Overall Status";

        /// <summary>
        /// Input name for Overall CPU Usage (MHz).
        /// </summary>
        public const string OverallCpuUsage = "Overall CPU Usage (MHz)";

        /// <summary>
        /// Input name for Overall Memory Usage (MB).
        /// </summary>
        public const string OverallMemoryUsage = "Overall Memory Usage (MB)";

        /// <summary>
        /// Input name for Uptime.
        /// </summary>
        public const string Uptime = "Uptime";

        /// <summary>
        /// Input name for Connection State.
        /// </summary>
        public const string ConnectionState = "Connection State";

        /// <summary>
        /// Input name for Power State.
        /// </summary>
        public const string PowerState = "Power State";

        /// <summary>
        /// Input name for CPU Mhz.
        /// </summary>
        public const string CpuMhz = "CPU Mhz";

        /// <summary>
        /// Input name for Memory Size (bytes).
        /// </summary>
        public const string MemorySizeBytes = "Memory Size (bytes)";

        /// <summary>
        /// Input name for Number of CPU Cores.
        /// </summary>
        public const string NumCpuCores = "Number of CPU Cores";

        /// <summary>
        /// Input name for Number of CPUs.
        /// </summary>
        public const string NumCpus = "Number of CPUs";

        /// <summary>
        /// Input name for Number of CPU Threads.
        /// </summary>
        public const string NumCpuThreads = "Number of CPU Threads";

        /// <summary>
        /// Input name for Number of Nics.
        /// </summary>
        public const string NumNics = "Number of Nics";

        /// <summary>
        /// Input name for Datastore Folder (MOR).
        /// </summary>
        public const string DatastoreFolderMor = "Datastore Folder (MOR)";

        /// <summary>
        /// Input name for Host Folder (MOR).
        /// </summary>
        public const string HostFolderMor = "Host Folder (MOR)";

        /// <summary>
        /// Input name for Network Folder (MOR).
        /// </summary>
        public const string NetworkFolderMor = "Network Folder (MOR)";

        /// <summary>
        /// Input name for VM Folder (MOR).
        /// </summary>
        public const string VmFolderMor = "VM Folder (MOR)";

        /// <summary>
        /// Input name for IP Pool Name.
        /// </summary>
        public const string IpPoolName = "IP Pool Name";

        /// <summary>
        /// Input name for IP Pool ID.
        /// </summary>
        public const string IpPoolId = "IP Pool ID";

        /// <summary>
        /// Input name for Compute Resource (MOR).
        /// </summary>
        public const string ComputeResMor = "Compute Resource (MOR)";

        /// <summary>
        /// Input name for Cluster Compute Resource (MOR).
        /// </summary>
        public const string ClusterComputeResMor = "Cluster Compute Resource (MOR)";

        /// <summary>
        /// Input name for Full Name.
        /// </summary>
        public const string FullName = "Full Name";

        /// <summary>
        /// Input name for Family.
        /// </summary>
        public const string Family = "Family";

        /// <summary>
        /// Input name for Id.
        /// </summary>
        public const string Id = "ID";

        /// <summary>
        /// Input name for Recommended NIC Card.
        /// </summary>
        public const string RecommendedNicCard = "Recommended NIC Card";

        /// <summary>
        /// Input name for Supported NIC Cards.
        /// </summary>
        public const string SupportedNicCards = "Supported NIC Cards";

        /// <summary>
        /// Input name for Support Level.
        /// </summary>
        public const string SupportLevel = "Support Level";

        /// <summary>
        /// Input name for Deprecated.
        /// </summary>
        public const string Deprecated = "Deprecated";

        /// <summary>
        /// Input name for Connectable.
        /// </summary>
        public const string Connectable = "Connectable";

        /// <summary>
        /// Input name for MAC Option Default.
        /// </summary>
        public const string MacOptionDefault = "MAC Option Default";

        /// <summary>
        /// Input name for MAC Options.
        /// </summary>
        public const string MacOptions = "MAC Options";

        /// <summary>
        /// Input name for Recommended.
        /// </summary>
        public const string Recommended = "Recommended";

        /// <summary>
        /// Input name for Wake-on-LAN Supported.
        /// </summary>
        public const string WakeOnLanSupported = "Wake-on-LAN Supported";

        /// <summary>
        /// Input name for Description.
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Input name for NIC Key.
        /// </summary>
        public const string NicKey = "NIC Key";

        /// <summary>
        /// Input name for Disk Drive Key.
        /// </summary>
        public const string DiskDriveKey = "Disk Drive Key";

        /// <summary>
        /// Input name for CD/DVD Drive Key.
        /// </summary>
        public const string CdDvdDriveKey = "CD/DVD Drive Key";

        /// <summary>
        /// Input name for CD/DVD Drive Type.
        /// </summary>
        public const string CdDvdDriveType = "CD/DVD Drive Type";

        /// <summary>
        /// Input name for CD/DVD Drive ISO Datastore (MOR).
        /// </summary>
        public const string CdDvdDriveIsoDatastoreMor = "CD/DVD Drive ISO Datastore (MOR)";

        /// <summary>
        /// Input name for CD/DVD Drive ISO File Path.
        /// </summary>
        public const string CdDvdDriveIsoFilePath = "CD/DVD Drive ISO File Path";

        /// <summary>
        /// Input name for CD/DVD Drive Host Device Path.
        /// </summary>
        public const string CdDvdDriveHostDevicePath = "CD/DVD Drive Host Device Path";

        /// <summary>
        /// Input name for Key.
        /// </summary>
        public const string Key = "Key";

        /// <summary>
        /// Input name for Controller Key.
        /// </summary>
        public const string ControllerKey = "Controller Key";

        /// <summary>
        /// Input name for Unit Number.
        /// </summary>
        public const string UnitNumber = "Unit Number";

        /// <summary>
        /// Input name for Label.
        /// </summary>
        public const string Label = "Label";

        /// <summary>
        /// Input name for Summary.
        /// </summary>
        public const string Summary = "Summary";

        /// <summary>
        /// Input name for Compatibility Mode.
        /// </summary>
        public const string CompatibilityMode = "Compatibility Mode";

        /// <summary>
        /// Input name for Connected.
        /// </summary>
        public const string Connected = "Connected";

        /// <summary>
        /// Input name for Start Connected.
        /// </summary>
        public const string StartConnected = "Start Connected";

        /// <summary>
        /// Input name for Allow Connect Guest Control.
        /// </summary>
        public const string AllowConnectGuestControl = "Allow Connect Guest Control";

        /// <summary>
        /// Input name for Connect Status.
        /// </summary>
        public const string ConnectStatus = "ConnectStatus";

        /// <summary>
        /// Input name for Connect at Power On.
        /// </summary>
        public const string ConnectAtPowerOn = "Connect at Power On";

        /// <summary>
        /// Input name for Publisher.
        /// </summary>
        public const string Publisher = "Publisher";

        /// <summary>
        /// Input name for Filters.
        /// </summary>
        public const string Filters = "Filters";

        /// <summary>
        /// Input name for App Heartbeat Status.
        /// </summary>
        public const string AppHeartbeatStatus = "App Heartbeat Status";

        /// <summary>
        /// Input name for Guest Family.
        /// </summary>
        public const string GuestFamily = "Guest Family";

        /// <summary>
        /// Input name for Guest Full Name.
        /// </summary>
        public const string GuestFullName = "Guest Full Name";

        /// <summary>
        /// Input name for Guest ID.
        /// </summary>
        public const string GuestId = "Guest ID";

        /// <summary>
        /// Input name for Guest Kernel Crashed.
        /// </summary>
        public const string GuestKernelCrashed = "Guest Kernel Crashed";

        /// <summary>
        /// Input name for Guest Operations Ready.
        /// </summary>
        public const string GuestOperationsReady = "Guest Operations Ready";

        /// <summary>
        /// Input name for Guest State.
        /// </summary>
        public const string GuestState = "Guest State";

        /// <summary>
        /// Input name for Guest State Change Supported.
        /// </summary>
        public const string GuestStateChangeSupported = "Guest State Change Supported";

        /// <summary>
        /// Input name for Host Name.
        /// </summary>
        public const string HostName = "Host Name";

        /// <summary>
        /// Input name for Interactive Guest Operations Ready.
        /// </summary>
        public const string InteractiveGuestOperationsReady = "Interactive Guest Operations Ready";

        /// <summary>
        /// Input name for IP Address.
        /// </summary>
        public const string IpAddress = "IP Address";

        /// <summary>
        /// Input name for IPv4 Address.
        /// </summary>
        public const string IpV4Address = "IPv4 Address";

        /// <summary>
        /// Input name for IPv6 Address.
        /// </summary>
        public const string IpV6Address = "IPv6 Address";

        /// <summary>
        /// Input name for Tools Running Status.
        /// </summary>
        public const string ToolsRunningStatus = "Tools Running Status";

        /// <summary>
        /// Input name for Tools Version.
        /// </summary>
        public const string ToolsVersion = "Tools Version";

        /// <summary>
        /// Input name for Tools Version Status.
        /// </summary>
        public const string ToolsVersionStatus = "Tools Version Status";

        /// <summary>
        /// Input name for Customization Spec Name.
        /// </summary>
        public const string CustomizationSpecName = "Customization Spec Name";

        /// <summary>
        /// Select options for True,False.
        /// </summary>
        public const string BoolOptions = "True,False";

        /// <summary>
        /// Input name for Effective CPU (MHz).
        /// </summary>
        public const string EffectiveCpu = "Effective CPU (MHz)";

        /// <summary>
        /// Input name for Effective Memory (MB).
        /// </summary>
        public const string EffectiveMemory = "Effective Memory (MB)";

        /// <summary>
        /// Input name for Number of Effective Hosts.
        /// </summary>
        public const string NumEffectiveHosts = "Number of Effective Hosts";

        /// <summary>
        /// Input name for Number of Hosts.
        /// </summary>
        public const string NumHosts = "Number of Hosts";

        /// <summary>
        /// Input name for Total CPU (MHz).
        /// </summary>
        public const string TotalCpu = "Total CPU (MHz)";

        /// <summary>
        /// Input name for Total Memory (bytes).
        /// </summary>
        public const string TotalMemory = "Total Memory (bytes)";

        /// <summary>
        /// Input name for VM or Host (MOR).
        /// </summary>
        public const string VmOrHostMor = "VM or Host (MOR)";

        /// <summary>
        /// Input name for Attribute Name.
        /// </summary>
        public const string AttributeName = "Attribute Name";

        /// <summary>
        /// Input name for Attribute Key.
        /// </summary>
        public const string AttributeKey = "Attribute Key";

        /// <summary>
        /// Input name for Attribute Value.
        /// </summary>
        public const string AttributeValue = "Attribute Value";

        /// <summary>
        /// Input name for Don't Create Attribute.
        /// </summary>
        public const string DontCreateAttribute = "Don't Create Attribute";

        /// <summary>
        /// Input name for Is Global Attribute.
        /// </summary>
        public const string IsGlobalAttribute = "Is Global Attribute";

        /// <summary>
        /// Input name for Device Type.
        /// </summary>
        public const string DeviceType = "Device Type";

        /// <summary>
        /// Input name for Is Cluster.
        /// </summary>
        public const string IsCluster = "Is Cluster";

        /// <summary>
        /// Input name for Is Virtual App.
        /// </summary>
        public const string IsVirtualApp = "Is Virtual App";

        /// <summary>
        /// Input name for Capacity (Bytes).
        /// </summary>
        public const string CapacityInBytes = "Capacity (Bytes)";

        /// <summary>
        /// Input name for Disk Mode.
        /// </summary>
        public const string DiskMode = "Disk Mode";

        /// <summary>
        /// Input name for Disk Object ID.
        /// </summary>
        public const string DiskObjectId = "Disk Object ID";

        /// <summary>
        /// Input name for Disk Type.
        /// </summary>
        public const string DiskType = "Disk Type";

        /// <summary>
        /// Input name for Backing Device Name.
        /// </summary>
        public const string BackingDeviceName = "Backing Device Name";

        /// <summary>
        /// Input name for Backing Object ID.
        /// </summary>
        public const string BackingObjectId = "Backing Object ID";

        /// <summary>
        /// Input name for File Name.
        /// </summary>
        public const string FileName = "File Name";

        /// <summary>
        /// Group name for VMware vSphere Script Configuration.
        /// </summary>
        public const string VmwareVsphereScriptConfiguration = "VMware vSphere Script Configuration";

        /// <summary>
        /// Group name for VMware vROps Script Configuration.
        /// </summary>
        public const string VmwareVropsScriptConfiguration = "VMware vROps Script Configuration";

        /// <summary>
        /// Input name for PowerCLI Server.
        /// </summary>
        public const string PowerCliServer = "PowerCLI Server";

        /// <summary>
        /// Input name for PowerCLI Port.
        /// </summary>
        public const string PowerCliPort = "PowerCLI Port";

        /// <summary>
        /// Select options for PowerCLI port - 80,443,5985,5986.
        /// </summary>
        public const string PowerCliPortOptions = "80,443,5985,5986";

        /// <summary>
        /// Input name for PowerCLI User Name.
        /// </summary>
        public const string PowerCliUserName = "PowerCLI User Name";

        /// <summary>
        /// Input name for PowerCLI Password.
        /// </summary>
        public const string PowerCliPassword = "PowerCLI Password";

        /// <summary>
        /// Input name for PowerCLI Use SSL.
        /// </summary>
        public const string PowerCliUseSsl = "PowerCLI Use SSL";

        /// <summary>
        /// Input name for PowerCLI Skip CA Check.
        /// </summary>
        public const string PowerCliSkipCaCheck = "PowerCLI Skip CA Check";

        /// <summary>
        /// Input name for PowerCLI Skip CN Check.
        /// </summary>
        public const string PowerCliSkipCnCheck = "PowerCLI Skip CN Check";

        /// <summary>
        /// Input name for PowerCLI Skip Revocation Check.
        /// </summary>
        public const string PowerCliSkipRevocationCheck = "PowerCLI Skip Revocation Check";

        /// <summary>
        /// Input name for Run vSphere Script.
        /// </summary>
        public const string RunVsphereScript = "Run vSphere Script";

        /// <summary>
        /// Input name for Run vROps Script.
        /// </summary>
        public const string RunVropsScript = "Run vROps Script";

        /// <summary>
        /// Input name for Script.
        /// </summary>
        public const string Script = "Script";

        /// <summary>
        /// Input name for Script Configuration.
        /// </summary>
        public const string ScriptConfiguration = "Script Configuration";

        /// <summary>
        /// Input name for Configuration File Path.
        /// </summary>
        public const string ConfigurationFilePath = "Configuration File Path";

        /// <summary>
        /// Input name for Credential.
        /// </summary>
        public const string Credential = "Credential";

        /// <summary>
        /// Select options for Protocol.
        /// </summary>
        public const string ProtocolOptions = "https,http";

        /// <summary>
        /// Default value for Protocol.
        /// </summary>
        public const string ProtocolDefault = "https";

        /// <summary>
        /// Select options for Port.
        /// </summary>
        public const string PortOptions = "80,443";

        /// <summary>
        /// Default value for Port.
        /// </summary>
        public const string PortDefaultHttps = "443";

        /// <summary>
        /// Object Type option values.
        /// </summary>
        public static class ObjectTypeOptions
        {
            /// <summary>
            /// Object Type Cluster Compute Resource.
            /// </summary>
            public const string ClusterComputeRes = "Cluster Compute Resource";

            /// <summary>
            /// Object Type Compute Resource.
            /// </summary>
            public const string ComputeRes = "Compute Resource";

            /// <summary>
            /// Object Type Datacenter.
            /// </summary>
            public const string Datacenter = "Datacenter";

            /// <summary>
            /// Object Type Datastore.
            /// </summary>
            public const string Datastore = "Datastore";

            /// <summary>
            /// Object Type Folder.
            /// </summary>
            public const string Folder = "Folder";

            /// <summary>
            /// Object Type Guest OS.
            /// </summary>
            public const string GuestOs = "Guest OS";

            /// <summary>
            /// Object Type Host.
            /// </summary>
            public const string Host = "Host";

            /// <summary>
            /// Object Type Network.
            /// </summary>
            public const string Network = "Network";

            /// <summary>
            /// Object Type NIC Option.
            /// </summary>
            public const string NicOption = "NIC Option";

            /// <summary>
            /// Object Type Resource Pool.
            /// </summary>
            public const string ResourcePool = "Resource Pool";

            /// <summary>
            /// Object Type VM.
            /// </summary>
            public const string Vm = "VM";

            /// <summary>
            /// Object Type VM Device.
            /// </summary>
            public const string VmDevice = "VM Device";

            /// <summary>
            /// Object Type VM Status.
            /// </summary>
            public const string VmStatus = "VM Status";

            /// <summary>
            /// Object Type VM Guest Info.
            /// </summary>
            public const string VmGuestInfo = "VM Guest Info";

            /// <summary>
            /// Object Type List.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                ClusterComputeRes,
                ComputeRes,
                Datacenter,
                Datastore,
                Folder,
                GuestOs,
                Host,
                Network,
                NicOption,
                ResourcePool,
                Vm,
                VmDevice,
                VmGuestInfo,
                VmStatus
            };
        }

        /// <summary>
        /// Update VM option values.
        /// </summary>
        public static class UpdateVmTypeOptions
        {
            /// <summary>
            /// Update VM option value CD/DVD Drive.
            /// </summary>
            public const string VmCdDvdDrive = "CD/DVD Drive";

            /// <summary>
            /// Update VM option value CPU.
            /// </summary>
            public const string VmCpu = "CPU";

            /// <summary>
            /// Update VM option value Disk Drive.
            /// </summary>
            public const string VmDiskDrive = "Disk Drive";

            /// <summary>
            /// Update VM option value Memory.
            /// </summary>
            public const string VmMemory = "Memory";

            /// <summary>
            /// Update VM option value NIC.
            /// </summary>
            public const string VmNic = "NIC";

            /// <summary>
            /// Update VM option value VM Properties.
            /// </summary>
            public const string VmProperties = "VM Properties";

            /// <summary>
            /// Update VM options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                VmCdDvdDrive,
                VmCpu,
                VmDiskDrive,
                VmMemory,
                VmNic,
                VmProperties
            };
        }

        /// <summary>
        /// Add VM Device option values.
        /// </summary>
        public static class AddVmDeviceOptions
        {
            /// <summary>
            /// Add VM Device option value Disk Drive.
            /// </summary>
            public const string VmDiskDrive = "Disk Drive";

            /// <summary>
            /// Add VM Device option value NIC.
            /// </summary>
            public const string VmNic = "NIC";

            /// <summary>
            /// Add VM Device option value CD/DVD Drive.
            /// </summary>
            public const string VmCdDvdDrive = "CD/DVD Drive";

            /// <summary>
            /// Add VM Device options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                VmCdDvdDrive,
                VmNic,
                VmDiskDrive
            };
        }

        /// <summary>
        /// Delete Type option values.
        /// </summary>
        public static class DeleteTypeOptions
        {
            /// <summary>
            /// Delete Type option value Remove from Inventory.
            /// </summary>
            public const string RemoveFromInventory = "Remove from Inventory";

            /// <summary>
            /// Delete Type option value Delete from Disk.
            /// </summary>
            public const string DeleteFromDisk = "Delete from Disk";

            /// <summary>
            /// Delete Type options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                DeleteFromDisk,
                RemoveFromInventory
            };
        }

        /// <summary>
        /// CD/DVD Drive Type option values.
        /// </summary>
        public static class CdDriveTypeOptions
        {
            /// <summary>
            /// CD/DVD Drive Type option value Client Device.
            /// </summary>
            public const string ClientDevice = "Client Device";

            /// <summary>
            /// CD/DVD Drive Type option value Host Device.
            /// </summary>
            public const string HostDevice = "Host Device";

            /// <summary>
            /// CD/DVD Drive Type option value Datastore ISO File.
            /// </summary>
            public const string DatastoreIsoFile = "Datastore ISO File";

            /// <summary>
            /// CD/DVD Drive Type options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                ClientDevice,
                HostDevice,
                DatastoreIsoFile
            };
        }

        /// <summary>
        /// Disk Provision option values.
        /// </summary>
        public static class DiskProvisionOptions
        {
            /// <summary>
            /// Disk Provision option value Thick Provision Lazy Zeroed.
            /// </summary>
            public const string ThickProvisionLazyZeroed = "Thick Provision Lazy Zeroed";

            /// <summary>
            /// Disk Provision option value Thick Provision Eager Zeroed.
            /// </summary>
            public const string ThickProvisionEagerZeroed = "Thick Provision Eager Zeroed";

            /// <summary>
            /// Disk Provision option value Thin Provision.
            /// </summary>
            public const string ThinProvision = "Thin Provision";

            /// <summary>
            /// Disk Provision options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                ThickProvisionLazyZeroed,
                ThickProvisionEagerZeroed,
                ThinProvision
            };
        }

        /// <summary>
        /// Override Automation Level option values.
        /// </summary>
        public static class OverrideAutomationLevelOptions
        {
            /// <summary>
            /// Override Automation Level option value Fully Automated.
            /// </summary>
            public const string FullyAutomated = "fullyAutomated";

            /// <summary>
            /// Override Automation Level option value Manual.
            /// </summary>
            public const string Manual = "manual";

            /// <summary>
            /// Override Automation Level option value Partially Automated.
            /// </summary>
            public const string PartiallyAutomated = "partiallyAutomated";

            /// <summary>
            /// Override Automation Level options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                FullyAutomated,
                Manual,
                PartiallyAutomated
            };
        }

        /// <summary>
        /// Wait For option values.
        /// </summary>
        public static class WaitForOptions
        {
            /// <summary>
            /// Wait For option value VM Powered On.
            /// </summary>
            public const string VmPoweredOn = "VM Powered On";

            /// <summary>
            /// Wait For option value VM Powered Off.
            /// </summary>
            public const string VmPoweredOff = "VM Powered Off";

            /// <summary>
            /// Wait For option value VM Guest OS Running.
            /// </summary>
            public const string VmGuestOsRunning = "VM Guest OS Running";

            /// <summary>
            /// Wait For option value VM Tools Running.
            /// </summary>
            public const string VmToolsRunning = "VM Tools Running";

            /// <summary>
            /// Wait For option value Do Not Wait.
            /// </summary>
            public const string DoNotWait = "Do Not Wait";

            /// <summary>
            /// Wait For options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                VmPoweredOn,
                VmGuestOsRunning,
                VmToolsRunning,
                DoNotWait
            };
        }


        /// <summary>
        /// NIC Type option values.
        /// </summary>
        public static class NicTypeOptions
        {
            /// <summary>
            /// NIC Type option value VirtualE1000.
            /// </summary>
            public const string VirtualE1000 = "VirtualE1000";

            /// <summary>
            /// NIC Type option value VirtualE1000e.
            /// </summary>
            public const string VirtualE1000E = "VirtualE1000e";

            /// <summary>
            /// NIC Type option value VirtualVmxnet.
            /// </summary>
            public const string VirtualVmxnet = "VirtualVmxnet";

            /// <summary>
            /// NIC Type option value VirtualVmxnet2.
            /// </summary>
            public const string VirtualVmxnet2 = "VirtualVmxnet2";

            /// <summary>
            /// NIC Type option value VirtualVmxnet3.
            /// </summary>
            public const string VirtualVmxnet3 = "VirtualVmxnet3";

            /// <summary>
            /// NIC Type option value VirtualPCNet32.
            /// </summary>
            public const string VirtualPcNet32 = "VirtualPCNet32";

            /// <summary>
            /// NIC Type options list.
            /// </summary>
            public static IList<string> List = new List<string>()
            {
                VirtualE1000,
                VirtualE1000E,
                VirtualPcNet32,
                VirtualVmxnet,
                VirtualVmxnet2,
                VirtualVmxnet3
            };
        }

        /// <summary>
        /// Output value types.
        /// </summary>
        public static class OutputTypesOptions
        {
            /// <summary>
            /// Output type for Boolean.
            /// </summary>
            public const string Boolean = "boolean";

            /// <summary>
            /// Output type number .
            /// </summary>
            public const string Number = "number";

            /// <summary>
            /// Output type String.
            /// </summary>
            public const string String = "string";
        }
    }
}
