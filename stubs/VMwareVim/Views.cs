// Replacement of the VMware.Vim vSphere SDK binding (no registry serves it): the views of managed objects.
// Each view is the live record of the in-memory inventory (Inventory.cs), and its methods do the work of
// the vSphere task of the same name on that inventory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VMware.Vim
{
    public class ViewBase
    {
        public ManagedObjectReference MoRef { get; set; }
        internal Inventory Inventory { get; set; }

        // Views are the inventory's own records, so they are always current.
        public void UpdateViewData(params string[] properties) { }
    }

    public class EntityViewBase : ViewBase { }

    public class ManagedEntity : EntityViewBase
    {
        public string Name { get; set; }
        public ManagedObjectReference Parent { get; set; }
        public CustomFieldValue[] CustomValue { get; set; }
    }

    public class Folder : ManagedEntity
    {
        public string[] ChildType { get; set; }

        public ManagedObjectReference CreateVM(VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host)
        {
            if (config?.Name == null) throw VimException.Fault("A specified parameter was not correct: config.name");
            Inventory.Require<ResourcePool>(pool);
            if (host != null) Inventory.Require<HostSystem>(host);
            Inventory.CheckUniqueName(MoRef, config.Name);
            var vm = new VirtualMachine
            {
                Name = config.Name,
                Parent = MoRef,
                ResourcePool = pool,
                Config = new VirtualMachineConfigInfo
                {
                    Name = config.Name,
                    GuestId = config.GuestId,
                    Annotation = config.Annotation,
                    Files = new VirtualMachineFileInfo { VmPathName = config.Files?.VmPathName },
                    Hardware = new VirtualHardware { NumCPU = config.NumCPUs ?? 1, NumCoresPerSocket = config.NumCoresPerSocket, MemoryMB = (int)(config.MemoryMB ?? 1024), Device = new VirtualDevice[0] }
                },
                Runtime = new VirtualMachineRuntimeInfo { PowerState = VirtualMachinePowerState.poweredOff, Host = host },
                Guest = new GuestInfo { GuestId = config.GuestId, GuestState = "notRunning", ToolsRunningStatus = "guestToolsNotRunning" }
            };
            Inventory.AddVm(vm, Inventory.DatastoreOfPath(config.Files?.VmPathName));
            vm.ApplyDeviceChanges(config.DeviceChange);
            vm.Refresh();
            return vm.MoRef;
        }

        public void MoveIntoFolder(ManagedObjectReference[] list)
        {
            foreach (var item in list)
            {
                var entity = Inventory.Require<ManagedEntity>(item);
                Inventory.CheckUniqueName(MoRef, entity.Name);
                entity.Parent = MoRef;
            }
        }
    }

    public class Datacenter : ManagedEntity
    {
        public ManagedObjectReference VmFolder { get; set; }
        public ManagedObjectReference HostFolder { get; set; }
        public ManagedObjectReference DatastoreFolder { get; set; }
        public ManagedObjectReference NetworkFolder { get; set; }
        public ManagedObjectReference[] Datastore { get; set; }
        public ManagedObjectReference[] Network { get; set; }

        // Powers on each VM that can be; the others are listed as not attempted with their fault.
        public ClusterPowerOnVmResult PowerOnMultiVM(ManagedObjectReference[] vm, OptionValue[] option)
        {
            // The option values are ignored, and each VM that powers on gets a task that has
            // already succeeded.
            var attempted = new List<ClusterAttemptedVmInfo>();
            var notAttempted = new List<ClusterNotAttemptedVmInfo>();
            foreach (var vmRef in vm)
            {
                try
                {
                    var machine = Inventory.Require<VirtualMachine>(vmRef);
                    machine.PowerOn();
                    attempted.Add(new ClusterAttemptedVmInfo { Vm = vmRef, Task = Inventory.AddTask(null) });
                }
                catch (VimException ex)
                {
                    notAttempted.Add(new ClusterNotAttemptedVmInfo { Vm = vmRef, Fault = new LocalizedMethodFault { Fault = ex.MethodFault, LocalizedMessage = ex.Message } });
                }
            }
            return new ClusterPowerOnVmResult { Attempted = attempted.ToArray(), NotAttempted = notAttempted.ToArray() };
        }
    }

    public class ComputeResource : ManagedEntity
    {
        public ManagedObjectReference[] Datastore { get; set; }
        public ManagedObjectReference[] Host { get; set; }
        public ManagedObjectReference[] Network { get; set; }
        public ManagedObjectReference ResourcePool { get; set; }
        public ManagedObjectReference EnvironmentBrowser { get; set; }
        public ComputeResourceSummary Summary { get; set; }
    }

    public class ClusterComputeResource : ComputeResource { }

    public class HostSystem : ManagedEntity
    {
        public HostListSummary Summary { get; set; }
        public ManagedObjectReference[] Datastore { get; set; }
        public ManagedObjectReference[] Network { get; set; }
    }

    public class ResourcePool : ManagedEntity
    {
        public ManagedObjectReference Owner { get; set; }
    }

    public class Datastore : ManagedEntity
    {
        public ManagedObjectReference Browser { get; set; }
        public DatastoreHostMount[] Host { get; set; }
        public DatastoreSummary Summary { get; set; }
        public ManagedObjectReference[] Vm { get; set; }
        internal List<string> Files { get; } = new List<string>();
    }

    public class Network : ManagedEntity
    {
        public ManagedObjectReference[] Host { get; set; }
        public NetworkSummary Summary { get; set; }
    }

    public class DistributedVirtualPortgroup : Network
    {
        public string Key { get; set; }
        public DVPortgroupConfigInfo Config { get; set; }
    }

    public class DistributedVirtualSwitch : ManagedEntity
    {
        public DVSConfigInfo Config { get; set; }
    }

    public class VmwareDistributedVirtualSwitch : DistributedVirtualSwitch { }

    public class Task : ViewBase
    {
        public TaskInfo Info { get; set; }
    }

    public class EnvironmentBrowser : ViewBase
    {
        public ManagedObjectReference DatastoreBrowser { get; set; }
        internal ManagedObjectReference ComputeResource { get; set; }

        /// <summary>
        /// The key and host are ignored, so every call returns the same options, whereas vSphere
        /// returns the options for the hardware version the key names.
        /// </summary>
        public VirtualMachineConfigOption QueryConfigOption(string key, ManagedObjectReference host) => Inventory.ConfigOption;

        // The datastores and networks that the compute resource's VMs can use.
        public ConfigTarget QueryConfigTarget(ManagedObjectReference host)
        {
            // The host argument is ignored, whereas vSphere narrows the target to that host when
            // one is given.
            var res = Inventory.Require<ComputeResource>(ComputeResource);
            return new ConfigTarget
            {
                Datastore = (res.Datastore ?? new ManagedObjectReference[0]).Select(r => Inventory.Require<Datastore>(r))
                    .Select(ds => new VirtualMachineDatastoreInfo { Name = ds.Name, Datastore = ds.Summary }).ToArray(),
                Network = (res.Network ?? new ManagedObjectReference[0]).Select(r => Inventory.Require<Network>(r))
                    .Select(n => new VirtualMachineNetworkInfo { Name = n.Name, Network = n.Summary }).ToArray()
            };
        }
    }

    public class HostDatastoreBrowser : ViewBase
    {
        // Files directly in the folder "[datastore] path" whose names match a pattern (* and ?).
        public HostDatastoreBrowserSearchResults SearchDatastore(string datastorePath, HostDatastoreBrowserSearchSpec searchSpec)
        {
            var ds = Inventory.DatastoreOfPath(datastorePath) ?? throw VimException.Fault("File " + datastorePath + " was not found");
            var folder = datastorePath.Substring(datastorePath.IndexOf(']') + 1).Trim().TrimEnd('/');
            var options = searchSpec?.SearchCaseInsensitive == true ? System.Text.RegularExpressions.RegexOptions.IgnoreCase : System.Text.RegularExpressions.RegexOptions.None;
            var patterns = (searchSpec?.MatchPattern ?? new[] { "*" })
                .Select(p => "^" + System.Text.RegularExpressions.Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".") + "$").ToList();
            var files = ds.Files
                .Where(f => (f.Contains('/') ? f.Substring(0, f.LastIndexOf('/')) : string.Empty) == folder)
                .Select(f => f.Substring(f.LastIndexOf('/') + 1))
                .Where(name => patterns.Any(p => System.Text.RegularExpressions.Regex.IsMatch(name, p, options)))
                .Select(name => new FileInfo { Path = name }).ToArray();
            return new HostDatastoreBrowserSearchResults { FolderPath = datastorePath, File = files };
        }
    }

    public class VirtualMachineProvisioningChecker : ViewBase
    {
        // Checks that every place named in the spec exists and that the VM is no template.
        public void CheckRelocate(ManagedObjectReference vm, VirtualMachineRelocateSpec spec, string[] testType)
        {
            // The test types are ignored, whereas vSphere runs only the named tests, or all of
            // them when none are named.
            var machine = Inventory.Require<VirtualMachine>(vm);
            if (spec.Host != null) Inventory.Require<HostSystem>(spec.Host);
            if (spec.Pool != null) Inventory.Require<ResourcePool>(spec.Pool);
            if (spec.Datastore != null) Inventory.Require<Datastore>(spec.Datastore);
            if (spec.Folder != null) Inventory.Require<Folder>(spec.Folder);
            foreach (var disk in spec.Disk ?? new VirtualMachineRelocateSpecDiskLocator[0])
            {
                Inventory.Require<Datastore>(disk.Datastore);
                if (machine.Disks.All(d => d.Key != disk.DiskId)) throw VimException.Fault("Invalid disk id " + disk.DiskId);
            }
        }
    }

    public class CustomFieldsManager : ViewBase
    {
        public CustomFieldDef[] Field { get; set; } = new CustomFieldDef[0];

        public CustomFieldDef AddCustomFieldDef(string name, string moType, object fieldDefPolicy, object fieldPolicy)
        {
            // Both policy arguments are ignored, and every definition gets the type string.
            if (Field.Any(f => f.Name == name && (f.ManagedObjectType == null || f.ManagedObjectType == moType)))
                throw VimException.Fault("The name '" + name + "' already exists.");
            var def = new CustomFieldDef { Key = Field.Select(f => f.Key).DefaultIfEmpty(100).Max() + 1, Name = name, ManagedObjectType = moType, Type = "string" };
            Field = Field.Concat(new[] { def }).ToArray();
            return def;
        }

        public void RemoveCustomFieldDef(int key)
        {
            if (Field.All(f => f.Key != key)) throw VimException.Fault("A specified parameter was not correct: key");
            Field = Field.Where(f => f.Key != key).ToArray();
            foreach (var entity in Inventory.All.OfType<ManagedEntity>())
            {
                entity.CustomValue = entity.CustomValue?.Where(v => v.Key != key).ToArray();
                (entity as VirtualMachine)?.Refresh();
            }
        }

        public void SetField(ManagedObjectReference entity, int key, string value)
        {
            var target = Inventory.Require<ManagedEntity>(entity);
            var def = Field.FirstOrDefault(f => f.Key == key) ?? throw VimException.Fault("A specified parameter was not correct: key");
            if (def.ManagedObjectType != null && def.ManagedObjectType != entity.Type)
                throw VimException.Fault("A specified parameter was not correct: entity");
            target.CustomValue = (target.CustomValue ?? new CustomFieldValue[0]).Where(v => v.Key != key)
                .Concat(new[] { new CustomFieldStringValue { Key = key, Value = value } }).ToArray();
            (target as VirtualMachine)?.Refresh();
            if (target is HostSystem host) host.Summary.CustomValue = host.CustomValue;
        }
    }

    public class CustomizationSpecManager : ViewBase
    {
        internal List<CustomizationSpecItem> Items { get; } = new List<CustomizationSpecItem>();

        public CustomizationSpecInfo[] Info => Items.Select(i => i.Info).ToArray();

        public bool DoesCustomizationSpecExist(string name) => Items.Any(i => i.Info.Name == name);

        public CustomizationSpecItem GetCustomizationSpec(string name)
        {
            return Items.FirstOrDefault(i => i.Info.Name == name) ?? throw VimException.Fault("The specified key, name, or identifier '" + name + "' does not exist.");
        }
    }
}
