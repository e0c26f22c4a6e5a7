// Stand-in for the vCenter server behind the VMware.Vim replacement: a plain in-memory inventory (one per
// server URL) of datacenters, clusters, hosts, resource pools, datastores with their files, networks,
// distributed switches, folders, VMs, snapshots and custom fields, seeded with a small vCenter layout.
// Sign-in accepts the seeded account only (Inventory.User / Inventory.Password).
using System;
using System.Collections.Generic;
using System.Linq;

namespace VMware.Vim
{

    public sealed class Inventory
    {
        public const string User = "administrator@vsphere.local";
        public const string Password = "secret";

        private static readonly Dictionary<string, Inventory> Servers = new Dictionary<string, Inventory>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<ManagedObjectReference, ViewBase> _objects = new Dictionary<ManagedObjectReference, ViewBase>();
        private int _next;

        // The inventory that answers for the server URL (with or without its "sdk" path), seeded on first use.
        public static Inventory For(string serverUrl)
        {
            var key = serverUrl.TrimEnd('/');
            if (key.EndsWith("/sdk", StringComparison.OrdinalIgnoreCase)) key = key.Substring(0, key.Length - 4);
            lock (Servers)
            {
                if (!Servers.TryGetValue(key, out var inventory)) Servers[key] = inventory = new Inventory();
                return inventory;
            }
        }

        internal bool Accepts(string user, string password) => user == User && password == Password;

        internal ServiceContent ServiceContent { get; }
        internal VirtualMachineConfigOption ConfigOption { get; }
        internal IEnumerable<ViewBase> All => _objects.Values.ToList();

        internal int NextId() => ++_next;

        // References read as vCenter writes them: "vm-12", "domain-c7", "group-v3".
        internal T Add<T>(T view, string prefix) where T : ViewBase
        {
            view.MoRef = new ManagedObjectReference { Type = typeof(T).Name, Value = prefix + (prefix.Contains("-") ? "" : "-") + NextId() };
            view.Inventory = this;
            _objects[view.MoRef] = view;
            return view;
        }

        internal ViewBase Get(ManagedObjectReference moRef) => _objects.TryGetValue(moRef, out var view) ? view : null;

        internal void Remove(ManagedObjectReference moRef) => _objects.Remove(moRef);

        internal T Require<T>(ManagedObjectReference moRef) where T : ViewBase
        {
            if (moRef == null) throw VimException.Fault("A specified parameter was not correct: " + typeof(T).Name);
            return Get(moRef) as T ?? throw VimException.Fault("The object '" + moRef + "' has already been deleted or has not been completely created");
        }

        internal bool IsUnder(ManagedEntity entity, ManagedObjectReference ancestor)
        {
            for (var current = entity; current != null; current = current.Parent == null ? null : Get(current.Parent) as ManagedEntity)
            {
                if (current.MoRef.Equals(ancestor)) return true;
                if (current is ResourcePool pool && pool.Parent == null && pool.Owner != null && Get(pool.Owner) is ManagedEntity owner) current = owner;
            }
            return false;
        }

        internal bool IsUnder(EntityViewBase view, ManagedObjectReference ancestor) => view is ManagedEntity entity && IsUnder(entity, ancestor);

        // The network a NIC backing connects to: a standard network by reference or name, a port group by key.
        internal ManagedObjectReference NetworkOf(VirtualDeviceBackingInfo backing)
        {
            if (backing is VirtualEthernetCardNetworkBackingInfo net)
                return net.Network ?? All.OfType<Network>().FirstOrDefault(n => !(n is DistributedVirtualPortgroup) && n.Name == net.DeviceName)?.MoRef;
            var port = (backing as VirtualEthernetCardDistributedVirtualPortBackingInfo)?.Port;
            return All.OfType<DistributedVirtualPortgroup>().FirstOrDefault(p => port != null && p.Key == port.PortgroupKey)?.MoRef;
        }

        internal void CheckUniqueName(ManagedObjectReference folder, string name)
        {
            if (All.OfType<ManagedEntity>().Any(e => folder.Equals(e.Parent) && e.Name == name))
                throw VimException.Fault("The name '" + name + "' already exists.");
        }

        internal ManagedObjectReference AddTask(LocalizedMethodFault error)
        {
            // Tasks are created already finished, as success or error, so a wait on one returns at
            // once; vCenter tasks first pass through the queued and running states.
            return Add(new Task { Info = new TaskInfo { State = error == null ? TaskInfoState.success : TaskInfoState.error, Error = error } }, "task").MoRef;
        }

        // Runs the work as a task: its fault goes into the task's error instead of being thrown.
        internal ManagedObjectReference RunTask(Action work)
        {
            try
            {
                work();
                return AddTask(null);
            }
            catch (VimException ex)
            {
                return AddTask(new LocalizedMethodFault { Fault = ex.MethodFault, LocalizedMessage = ex.Message });
            }
        }

        internal Datastore DatastoreOfPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith("[") || path.IndexOf(']') < 0) return null;
            var name = path.Substring(1, path.IndexOf(']') - 1);
            return All.OfType<Datastore>().FirstOrDefault(d => d.Name == name);
        }

        private static string RelativePath(string path) => path.Substring(path.IndexOf(']') + 1).Trim();

        internal void CreateFile(string path)
        {
            var ds = DatastoreOfPath(path) ?? throw VimException.Fault("File " + path + " was not found");
            var file = RelativePath(path);
            if (ds.Files.Contains(file)) throw VimException.Fault("File " + path + " already exists");
            ds.Files.Add(file);
        }

        internal void MoveFile(VirtualDeviceFileBackingInfo file, ManagedObjectReference datastore)
        {
            var from = DatastoreOfPath(file.FileName);
            var to = Require<Datastore>(datastore);
            var relative = RelativePath(file.FileName);
            from?.Files.Remove(relative);
            to.Files.Add(relative);
            file.FileName = "[" + to.Name + "] " + relative;
            file.Datastore = to.MoRef;
        }

        internal void AddVm(VirtualMachine vm, Datastore datastore)
        {
            Add(vm, "vm");
            vm.Config.Uuid = Guid.NewGuid().ToString();
            vm.Config.InstanceUuid = Guid.NewGuid().ToString();
            vm.Config.Version = vm.Config.Version ?? "vmx-19";
            // Devices with keys below 1000 are replaced by only two IDE controllers, while a
            // vCenter VM also gets PCI, PS/2, SIO, video, keyboard and pointing devices in that
            // key range.
            vm.Config.Hardware.Device = DefaultDevices().Concat(vm.Config.Hardware.Device.Where(d => d.Key >= 1000)).ToArray();
            var pool = Get(vm.ResourcePool) as ResourcePool;
            vm.EnvironmentBrowser = (pool == null ? null : Get(pool.Owner) as ComputeResource)?.EnvironmentBrowser;
            if (datastore != null)
            {
                vm.Datastore = new[] { datastore.MoRef };
                datastore.Vm = (datastore.Vm ?? new ManagedObjectReference[0]).Concat(new[] { vm.MoRef }).ToArray();
                if (vm.Config.Files?.VmPathName != null) CreateFile(vm.Config.Files.VmPathName);
            }
        }

        internal void MoveVmFiles(VirtualMachine vm, ManagedObjectReference datastore)
        {
            var to = Require<Datastore>(datastore);
            foreach (var ds in (vm.Datastore ?? new ManagedObjectReference[0]).Select(Get).OfType<Datastore>())
                ds.Vm = ds.Vm.Where(v => !v.Equals(vm.MoRef)).ToArray();
            var vmx = new VirtualDeviceFileBackingInfo { FileName = vm.Config.Files.VmPathName };
            if (DatastoreOfPath(vmx.FileName) != null) MoveFile(vmx, datastore);
            vm.Config.Files.VmPathName = vmx.FileName;
            foreach (var disk in vm.Disks)
                if (disk.Backing is VirtualDeviceFileBackingInfo file) MoveFile(file, datastore);
            vm.Datastore = new[] { to.MoRef };
            to.Vm = (to.Vm ?? new ManagedObjectReference[0]).Concat(new[] { vm.MoRef }).ToArray();
            vm.Refresh();
        }

        internal void RemoveVm(VirtualMachine vm, bool deleteFiles)
        {
            foreach (var ds in (vm.Datastore ?? new ManagedObjectReference[0]).Select(Get).OfType<Datastore>())
            {
                ds.Vm = ds.Vm.Where(v => !v.Equals(vm.MoRef)).ToArray();
                if (!deleteFiles) continue;
                var folder = RelativePath(vm.Config.Files.VmPathName);
                folder = folder.Substring(0, Math.Max(0, folder.LastIndexOf('/')));
                ds.Files.RemoveAll(f => f.StartsWith(folder + "/"));
            }
            foreach (var snapshot in All.OfType<VirtualMachineSnapshot>().Where(s => vm.MoRef.Equals(s.Vm)).ToList()) Remove(snapshot.MoRef);
            Remove(vm.MoRef);
        }

        internal static VirtualDevice Copy(VirtualDevice device)
        {
            var copy = (VirtualDevice)device.Clone();
            copy.Backing = (VirtualDeviceBackingInfo)device.Backing?.Clone();
            copy.Connectable = (VirtualDeviceConnectInfo)device.Connectable?.Clone();
            if (copy is VirtualController controller) controller.Device = controller.Device?.ToArray();
            return copy;
        }

        private static IEnumerable<VirtualDevice> DefaultDevices()
        {
            yield return new VirtualIDEController { Key = 200, BusNumber = 0, DeviceInfo = new Description { Label = "IDE 0", Summary = "IDE 0" } };
            yield return new VirtualIDEController { Key = 201, BusNumber = 1, DeviceInfo = new Description { Label = "IDE 1", Summary = "IDE 1" } };
        }

        private Inventory()
        {
            T Entity<T>(T view, string prefix, string name, ManagedObjectReference parent) where T : ManagedEntity
            {
                view.Name = name;
                view.Parent = parent;
                return Add(view, prefix);
            }

            var root = Entity(new Folder { ChildType = new[] { "Folder", "Datacenter" } }, "group-d", "Datacenters", null);
            var dc = Entity(new Datacenter(), "datacenter", "Datacenter1", root.MoRef);
            var vmFolder = Entity(new Folder { ChildType = new[] { "Folder", "VirtualMachine", "VirtualApp" } }, "group-v", "vm", dc.MoRef);
            var hostFolder = Entity(new Folder { ChildType = new[] { "Folder", "ComputeResource" } }, "group-h", "host", dc.MoRef);
            var dsFolder = Entity(new Folder { ChildType = new[] { "Folder", "Datastore", "StoragePod" } }, "group-s", "datastore", dc.MoRef);
            var netFolder = Entity(new Folder { ChildType = new[] { "Folder", "Network", "DistributedVirtualSwitch" } }, "group-n", "network", dc.MoRef);
            dc.VmFolder = vmFolder.MoRef;
            dc.HostFolder = hostFolder.MoRef;
            dc.DatastoreFolder = dsFolder.MoRef;
            dc.NetworkFolder = netFolder.MoRef;
            Entity(new Folder { ChildType = vmFolder.ChildType }, "group-v", "Production", vmFolder.MoRef);

            var cluster = Entity(new ClusterComputeResource(), "domain-c", "Cluster1", hostFolder.MoRef);
            var host = Entity(new HostSystem(), "host", "esx01.example.local", cluster.MoRef);
            var pool = Entity(new ResourcePool { Owner = cluster.MoRef }, "resgroup", "Resources", cluster.MoRef);
            Entity(new ResourcePool { Owner = cluster.MoRef }, "resgroup", "Batch", pool.MoRef);
            var browser = Add(new HostDatastoreBrowser(), "datastoreBrowser");
            var envBrowser = Add(new EnvironmentBrowser { ComputeResource = cluster.MoRef, DatastoreBrowser = browser.MoRef }, "envbrowser");
            var hostMount = new[] { new DatastoreHostMount { Key = host.MoRef } };
            var datastores = new[] { "datastore1", "datastore2" }.Select(name =>
            {
                var ds = Entity(new Datastore { Browser = browser.MoRef, Host = hostMount, Vm = new ManagedObjectReference[0] }, "datastore", name, dsFolder.MoRef);
                ds.Summary = new DatastoreSummary { Datastore = ds.MoRef, Name = name, Accessible = true, Capacity = 500L << 30, FreeSpace = 400L << 30, Uncommitted = 0, MaintenanceMode = "normal", MultipleHostAccess = true, Type = "VMFS" };
                return ds;
            }).ToArray();
            var network = Entity(new Network { Host = new[] { host.MoRef } }, "network", "VM Network", netFolder.MoRef);
            network.Summary = new NetworkSummary { Network = network.MoRef, Name = network.Name, Accessible = true };
            var dvs = Entity(new VmwareDistributedVirtualSwitch(), "dvs", "DSwitch", netFolder.MoRef);
            dvs.Config = new DVSConfigInfo { Name = dvs.Name, Uuid = "50 1a 2b 3c 4d 5e 6f 70-81 92 a3 b4 c5 d6 e7 f8" };
            var portGroup = Entity(new DistributedVirtualPortgroup { Host = new[] { host.MoRef }, Key = "dvportgroup-key-1" }, "dvportgroup", "DPortGroup", netFolder.MoRef);
            portGroup.Config = new DVPortgroupConfigInfo { Name = portGroup.Name, DistributedVirtualSwitch = dvs.MoRef };
            portGroup.Summary = new NetworkSummary { Network = portGroup.MoRef, Name = portGroup.Name, Accessible = true };
            var dsRefs = datastores.Select(d => d.MoRef).ToArray();
            var netRefs = new[] { network.MoRef, portGroup.MoRef };
            dc.Datastore = dsRefs;
            dc.Network = netRefs;
            host.Datastore = dsRefs;
            host.Network = netRefs;
            host.Summary = new HostListSummary
            {
                ManagementServerIp = "127.0.0.1",
                QuickStats = new HostListSummaryQuickStats { OverallCpuUsage = 1200, OverallMemoryUsage = 8192, Uptime = 86400 },
                Runtime = new HostRuntimeInfo { ConnectionState = HostSystemConnectionState.connected, PowerState = HostSystemPowerState.poweredOn },
                Hardware = new HostHardwareSummary { Uuid = Guid.NewGuid().ToString(), CpuMhz = 2400, MemorySize = 64L << 30, NumCpuCores = 16, NumCpuPkgs = 2, NumCpuThreads = 32, NumNics = 4 }
            };
            cluster.Datastore = dsRefs;
            cluster.Network = netRefs;
            cluster.Host = new[] { host.MoRef };
            cluster.ResourcePool = pool.MoRef;
            cluster.EnvironmentBrowser = envBrowser.MoRef;
            cluster.Summary = new ComputeResourceSummary { EffectiveCpu = 38400, EffectiveMemory = 65536, NumCpuCores = 16, NumCpuThreads = 32, NumEffectiveHosts = 1, NumHosts = 1, TotalCpu = 38400, TotalMemory = 64L << 30 };

            ServiceContent = new ServiceContent
            {
                CustomFieldsManager = Add(new CustomFieldsManager(), "CustomFieldsManager").MoRef,
                CustomizationSpecManager = Add(new CustomizationSpecManager(), "CustomizationSpecManager").MoRef,
                VmProvisioningChecker = Add(new VirtualMachineProvisioningChecker(), "ProvisioningChecker").MoRef
            };
            ((CustomizationSpecManager)Get(ServiceContent.CustomizationSpecManager)).Items.Add(
                new CustomizationSpecItem { Info = new CustomizationSpecInfo { Name = "Linux", Type = "Linux" }, Spec = new CustomizationSpec() });

            ConfigOption = new VirtualMachineConfigOption
            {
                GuestOSDescriptor = new[]
                {
                    new GuestOsDescriptor { Id = "otherLinux64Guest", Family = "linuxGuest", FullName = "Other Linux (64-bit)", SupportLevel = "supported", RecommendedEthernetCard = "VirtualVmxnet3", RecommendedSCSIController = "ParaVirtualSCSIController", SupportedDiskControllerList = new[] { "VirtualLsiLogicController", "ParaVirtualSCSIController", "VirtualIDEController" }, SupportedEthernetCard = new[] { "VirtualE1000", "VirtualVmxnet3" } },
                    new GuestOsDescriptor { Id = "windows9Server64Guest", Family = "windowsGuest", FullName = "Microsoft Windows Server 2016 (64-bit)", SupportLevel = "supported", RecommendedEthernetCard = "VirtualE1000e", RecommendedSCSIController = "VirtualLsiLogicSASController", SupportedDiskControllerList = new[] { "VirtualLsiLogicSASController", "ParaVirtualSCSIController", "VirtualIDEController" }, SupportedEthernetCard = new[] { "VirtualE1000e", "VirtualVmxnet3" } }
                },
                HardwareOptions = new VirtualHardwareOption
                {
                    VirtualDeviceOption = new VirtualDeviceOption[]
                    {
                        new VirtualDeviceOption { Type = "VirtualCdrom", BackingOption = new[] { new VirtualDeviceBackingOption { Type = "VirtualCdromIsoBackingInfo" }, new VirtualDeviceBackingOption { Type = "VirtualCdromRemotePassthroughBackingInfo" }, new VirtualDeviceBackingOption { Type = "VirtualCdromAtapiBackingInfo" } } },
                        new VirtualEthernetCardOption { Type = "VirtualE1000", ConnectOption = new VirtualDeviceConnectOption(), WakeOnLanEnabled = new BoolOption { Supported = true }, MacType = MacTypes() },
                        new VirtualEthernetCardOption { Type = "VirtualE1000e", ConnectOption = new VirtualDeviceConnectOption(), WakeOnLanEnabled = new BoolOption { Supported = true }, MacType = MacTypes() },
                        new VirtualEthernetCardOption { Type = "VirtualVmxnet3", ConnectOption = new VirtualDeviceConnectOption(), WakeOnLanEnabled = new BoolOption { Supported = true }, MacType = MacTypes() }
                    }
                },
                DefaultDevice = DefaultDevices().ToArray()
            };

            var template = new VirtualMachine
            {
                Parent = vmFolder.MoRef,
                ResourcePool = pool.MoRef,
                Config = new VirtualMachineConfigInfo
                {
                    Name = "linux-template", Template = true, GuestId = "otherLinux64Guest", GuestFullName = "Other Linux (64-bit)",
                    Files = new VirtualMachineFileInfo { VmPathName = "[datastore1] linux-template/linux-template.vmx" },
                    Hardware = new VirtualHardware
                    {
                        NumCPU = 2, NumCoresPerSocket = 1, MemoryMB = 2048,
                        Device = new VirtualDevice[]
                        {
                            new VirtualLsiLogicController { Key = 1000, BusNumber = 0, SharedBus = VirtualSCSISharing.noSharing, Device = new[] { 2000 }, DeviceInfo = new Description { Label = "SCSI controller 0" } },
                            new VirtualDisk { Key = 2000, ControllerKey = 1000, UnitNumber = 0, CapacityInKB = 16L << 20, CapacityInBytes = 16L << 30, DeviceInfo = new Description { Label = "Hard disk 1" }, Backing = new VirtualDiskFlatVer2BackingInfo { FileName = "[datastore1] linux-template/linux-template.vmdk", Datastore = datastores[0].MoRef, DiskMode = "persistent", ThinProvisioned = true } },
                            new VirtualVmxnet3 { Key = 4000, AddressType = "generated", DeviceInfo = new Description { Label = "Network adapter 1", Summary = network.Name }, Backing = new VirtualEthernetCardNetworkBackingInfo { DeviceName = network.Name, Network = network.MoRef }, Connectable = new VirtualDeviceConnectInfo { StartConnected = true } }
                        }
                    }
                },
                Runtime = new VirtualMachineRuntimeInfo { PowerState = VirtualMachinePowerState.poweredOff, Host = host.MoRef },
                Guest = new GuestInfo { GuestId = "otherLinux64Guest", GuestFullName = "Other Linux (64-bit)", GuestState = "notRunning", ToolsRunningStatus = "guestToolsNotRunning" }
            };
            AddVm(template, datastores[0]);
            CreateFile("[datastore1] linux-template/linux-template.vmdk");
            template.Refresh();
            var vm = (VirtualMachine)Get(template.CloneVM(vmFolder.MoRef, "web01", new VirtualMachineCloneSpec()));
            vm.Guest.HostName = "web01";
            vm.Guest.Net = new[] { new GuestNicInfo { IpConfig = new NetIpConfigInfo { IpAddress = new[] { new NetIpConfigInfoIpAddress { IpAddress = "10.0.0.21" }, new NetIpConfigInfoIpAddress { IpAddress = "fe80::21" } } } } };
        }

        private static ChoiceOption MacTypes() => new ChoiceOption
        {
            ChoiceInfo = new[] { new ElementDescription { Key = "generated" }, new ElementDescription { Key = "manual" }, new ElementDescription { Key = "assigned" } },
            DefaultIndex = 0
        };
    }
}
