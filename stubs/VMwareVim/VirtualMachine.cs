// Replacement of the VMware.Vim vSphere SDK binding (no registry serves it): the virtual machine and
// snapshot views, whose methods act on the in-memory inventory (Inventory.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace VMware.Vim
{
    public class VirtualMachine : ManagedEntity
    {
        public ManagedObjectReference ResourcePool { get; set; }
        public ManagedObjectReference ParentVApp { get; set; }
        public ManagedObjectReference EnvironmentBrowser { get; set; }
        public ManagedObjectReference[] Datastore { get; set; }
        public ManagedObjectReference[] Network { get; set; }
        public VirtualMachineConfigInfo Config { get; set; }
        public VirtualMachineSummary Summary { get; set; }
        public VirtualMachineRuntimeInfo Runtime { get; set; }
        public GuestInfo Guest { get; set; }
        public VirtualMachineSnapshotInfo Snapshot { get; set; }

        internal IEnumerable<VirtualDisk> Disks => Config.Hardware.Device.OfType<VirtualDisk>();

        // Keeps the summary in step with the configuration, as the server does.
        internal void Refresh()
        {
            Name = Config.Name;
            Summary = new VirtualMachineSummary
            {
                CustomValue = CustomValue,
                Config = new VirtualMachineConfigSummary
                {
                    Name = Config.Name, Template = Config.Template, VmPathName = Config.Files?.VmPathName,
                    MemorySizeMB = Config.Hardware.MemoryMB, NumCpu = Config.Hardware.NumCPU,
                    NumEthernetCards = Config.Hardware.Device.OfType<VirtualEthernetCard>().Count(),
                    NumVirtualDisks = Disks.Count(), Uuid = Config.Uuid, InstanceUuid = Config.InstanceUuid,
                    GuestId = Config.GuestId, GuestFullName = Config.GuestFullName
                }
            };
            Network = Config.Hardware.Device.OfType<VirtualEthernetCard>().Select(n => Inventory.NetworkOf(n.Backing)).Where(n => n != null).Distinct().ToArray();
        }

        private VirtualMachinePowerState State => Runtime.PowerState;

        private void RequireState(VirtualMachinePowerState state)
        {
            if (Config.Template) throw VimException.Fault("The operation is not supported on a template.");
            if (State != state) throw VimException.Fault("The attempted operation cannot be performed in the current state (" + State + ").");
        }

        private void RequireTools()
        {
            RequireState(VirtualMachinePowerState.poweredOn);
            if (Guest.ToolsRunningStatus != "guestToolsRunning") throw VimException.Fault("Operation failed since VMware tools are not running in this virtual machine.");
        }

        internal void SetPower(VirtualMachinePowerState state)
        {
            Runtime.PowerState = state;
            var on = state == VirtualMachinePowerState.poweredOn;
            Guest.GuestState = on ? "running" : "notRunning";
            Guest.ToolsRunningStatus = on ? "guestToolsRunning" : "guestToolsNotRunning";
        }

        internal void PowerOn()
        {
            if (Config.Template) throw VimException.Fault("The operation is not supported on a template.");
            if (State == VirtualMachinePowerState.poweredOn) throw VimException.Fault("The attempted operation cannot be performed in the current state (poweredOn).");
            SetPower(VirtualMachinePowerState.poweredOn);
        }

        public void PowerOffVM()
        {
            RequireState(VirtualMachinePowerState.poweredOn);
            SetPower(VirtualMachinePowerState.poweredOff);
        }

        public ManagedObjectReference PowerOffVM_Task() => Inventory.RunTask(PowerOffVM);

        public void ResetVM()
        {
            RequireState(VirtualMachinePowerState.poweredOn);
            SetPower(VirtualMachinePowerState.poweredOn);
        }

        public ManagedObjectReference ResetVM_Task() => Inventory.RunTask(ResetVM);

        /// <summary>
        /// Powers off at once here; vSphere only asks the guest to shut down and returns without
        /// waiting, so the virtual machine stays poweredOn until the guest has stopped.
        /// </summary>
        public void ShutdownGuest()
        {
            RequireTools();
            SetPower(VirtualMachinePowerState.poweredOff);
        }

        public void RebootGuest()
        {
            RequireTools();
        }

        public void SuspendVM()
        {
            RequireState(VirtualMachinePowerState.poweredOn);
            SetPower(VirtualMachinePowerState.suspended);
        }

        public void Destroy()
        {
            if (State == VirtualMachinePowerState.poweredOn) throw VimException.Fault("The attempted operation cannot be performed in the current state (poweredOn).");
            Inventory.RemoveVm(this, true);
        }

        public void UnregisterVM()
        {
            if (State == VirtualMachinePowerState.poweredOn) throw VimException.Fault("The attempted operation cannot be performed in the current state (poweredOn).");
            Inventory.RemoveVm(this, false);
        }

        public void ReconfigVM(VirtualMachineConfigSpec spec)
        {
            if (spec.Name != null) Config.Name = spec.Name;
            if (spec.Annotation != null) Config.Annotation = spec.Annotation;
            if (spec.GuestId != null) Config.GuestId = Guest.GuestId = spec.GuestId;
            if (spec.NumCPUs.HasValue) Config.Hardware.NumCPU = spec.NumCPUs.Value;
            if (spec.NumCoresPerSocket.HasValue) Config.Hardware.NumCoresPerSocket = spec.NumCoresPerSocket.Value;
            if (spec.MemoryMB.HasValue) Config.Hardware.MemoryMB = (int)spec.MemoryMB.Value;
            if (Config.Hardware.NumCoresPerSocket > 0 && Config.Hardware.NumCPU % Config.Hardware.NumCoresPerSocket != 0)
                throw VimException.Fault("The number of virtual CPUs must be a multiple of the number of cores per socket.");
            ApplyDeviceChanges(spec.DeviceChange);
            Refresh();
        }

        internal void ApplyDeviceChanges(VirtualDeviceConfigSpec[] changes)
        {
            var devices = Config.Hardware.Device.ToList();
            foreach (var change in changes ?? new VirtualDeviceConfigSpec[0])
            {
                var device = change.Device;
                var existing = devices.FirstOrDefault(d => d.Key == device.Key);
                switch (change.Operation)
                {
                    case VirtualDeviceConfigSpecOperation.add:
                        if (existing != null || device.Key < 0) device.Key = devices.Select(d => d.Key).DefaultIfEmpty(0).Max() + 1;
                        if (device.ControllerKey.HasValue && devices.Concat(new[] { device }).All(d => d.Key != device.ControllerKey.Value))
                            throw VimException.Fault("Invalid controller key " + device.ControllerKey);
                        // A SCSI controller holds a unit of its own bus (7 unless set), which no device may take.
                        if (device.ControllerKey.HasValue && devices.FirstOrDefault(d => d.Key == device.ControllerKey.Value) is VirtualSCSIController scsi
                            && device.UnitNumber == (scsi.ScsiCtlrUnitNumber ?? 7))
                            throw VimException.Fault("Invalid configuration for device '" + device.Key + "'.");
                        devices.Add(device);
                        if (device.ControllerKey.HasValue && devices.FirstOrDefault(d => d.Key == device.ControllerKey.Value) is VirtualController controller)
                            controller.Device = (controller.Device ?? new int[0]).Concat(new[] { device.Key }).ToArray();
                        if (change.FileOperation == VirtualDeviceConfigSpecFileOperation.create && device.Backing is VirtualDeviceFileBackingInfo file)
                            Inventory.CreateFile(file.FileName);
                        if (device is VirtualDisk disk && disk.CapacityInKB > 0 && !disk.CapacityInBytes.HasValue) disk.CapacityInBytes = disk.CapacityInKB * 1024;
                        break;
                    case VirtualDeviceConfigSpecOperation.edit:
                        if (existing == null) throw VimException.Fault("Invalid device key " + device.Key);
                        devices[devices.IndexOf(existing)] = device;
                        if (device is VirtualDisk edited && existing is VirtualDisk old && edited.CapacityInKB < old.CapacityInKB)
                            throw VimException.Fault("Invalid operation: a disk cannot be shrunk.");
                        if (device is VirtualDisk grown) grown.CapacityInBytes = grown.CapacityInKB * 1024;
                        break;
                    case VirtualDeviceConfigSpecOperation.remove:
                        if (existing == null) throw VimException.Fault("Invalid device key " + device.Key);
                        devices.Remove(existing);
                        break;
                }
            }
            Config.Hardware.Device = devices.ToArray();
        }

        /// <summary>
        /// Only a null spec is refused in this stub; vSphere also checks the spec against the
        /// virtual machine and reports any faults it finds.
        /// </summary>
        public void CheckCustomizationSpec(CustomizationSpec spec)
        {
            if (spec == null) throw VimException.Fault("A specified parameter was not correct: spec");
        }

        // Copies the VM into the folder under the new name, placed where the spec's location says.
        public ManagedObjectReference CloneVM(ManagedObjectReference folder, string name, VirtualMachineCloneSpec spec)
        {
            Inventory.Require<Folder>(folder);
            Inventory.CheckUniqueName(folder, name);
            var location = spec.Location ?? new VirtualMachineRelocateSpec();
            var datastore = location.Datastore ?? Datastore?.FirstOrDefault();
            var dsName = datastore == null ? null : Inventory.Require<Datastore>(datastore).Name;
            var clone = new VirtualMachine
            {
                Parent = folder,
                ResourcePool = location.Pool ?? ResourcePool,
                Config = new VirtualMachineConfigInfo
                {
                    Name = name, Template = spec.Template, GuestId = Config.GuestId, GuestFullName = Config.GuestFullName,
                    Annotation = Config.Annotation, Version = Config.Version,
                    Files = new VirtualMachineFileInfo { VmPathName = dsName == null ? null : "[" + dsName + "] " + name + "/" + name + ".vmx" },
                    Hardware = new VirtualHardware
                    {
                        NumCPU = Config.Hardware.NumCPU, NumCoresPerSocket = Config.Hardware.NumCoresPerSocket, MemoryMB = Config.Hardware.MemoryMB,
                        Device = Config.Hardware.Device.Select(Inventory.Copy).ToArray()
                    }
                },
                Runtime = new VirtualMachineRuntimeInfo { PowerState = VirtualMachinePowerState.poweredOff, Host = location.Host ?? Runtime.Host },
                Guest = new GuestInfo { GuestId = Config.GuestId, GuestFullName = Config.GuestFullName, GuestState = "notRunning", ToolsRunningStatus = "guestToolsNotRunning" },
                CustomValue = CustomValue
            };
            Inventory.AddVm(clone, datastore == null ? null : Inventory.Require<Datastore>(datastore));
            foreach (var disk in clone.Disks)
            {
                if (disk.Backing is VirtualDeviceFileBackingInfo file && dsName != null)
                {
                    file.FileName = "[" + dsName + "] " + name + "/" + file.FileName.Substring(file.FileName.LastIndexOf('/') + 1);
                    file.Datastore = datastore;
                    Inventory.CreateFile(file.FileName);
                }
            }
            clone.Refresh();
            if (spec.PowerOn) clone.PowerOn();
            return clone.MoRef;
        }

        /// <summary>
        /// The priority argument is ignored and the move takes effect at once; vSphere uses the
        /// priority to schedule the migration.
        /// </summary>
        public void RelocateVM(VirtualMachineRelocateSpec spec, object priority)
        {
            if (spec.Pool != null) ResourcePool = spec.Pool;
            if (spec.Host != null) Runtime.Host = spec.Host;
            if (spec.Folder != null) Parent = spec.Folder;
            if (spec.Datastore != null) Inventory.MoveVmFiles(this, spec.Datastore);
            foreach (var locator in spec.Disk ?? new VirtualMachineRelocateSpecDiskLocator[0])
            {
                var disk = Disks.First(d => d.Key == locator.DiskId);
                if (disk.Backing is VirtualDeviceFileBackingInfo file) Inventory.MoveFile(file, locator.Datastore);
            }
        }

        public ManagedObjectReference CreateSnapshot(string name, string description, bool memory, bool quiesce)
        {
            if (Config.Template) throw VimException.Fault("The operation is not supported on a template.");
            var snapshot = new VirtualMachineSnapshot { Vm = MoRef };
            Inventory.Add(snapshot, "snapshot");
            var node = new VirtualMachineSnapshotTree
            {
                Snapshot = snapshot.MoRef, Vm = MoRef, Name = name, Description = description,
                Id = Inventory.NextId(), CreateTime = DateTime.UtcNow, Quiesced = quiesce,
                State = memory ? State : VirtualMachinePowerState.poweredOff, ChildSnapshotList = new VirtualMachineSnapshotTree[0]
            };
            snapshot.Saved = Config.Hardware.Device.Select(Inventory.Copy).ToArray();
            Snapshot = Snapshot ?? new VirtualMachineSnapshotInfo { RootSnapshotList = new VirtualMachineSnapshotTree[0] };
            var parent = Snapshot.CurrentSnapshot == null ? null : FindNode(Snapshot.RootSnapshotList, Snapshot.CurrentSnapshot);
            if (parent == null) Snapshot.RootSnapshotList = Snapshot.RootSnapshotList.Concat(new[] { node }).ToArray();
            else parent.ChildSnapshotList = parent.ChildSnapshotList.Concat(new[] { node }).ToArray();
            Snapshot.CurrentSnapshot = snapshot.MoRef;
            return snapshot.MoRef;
        }

        internal static VirtualMachineSnapshotTree FindNode(VirtualMachineSnapshotTree[] list, ManagedObjectReference snapshot)
        {
            foreach (var node in list ?? new VirtualMachineSnapshotTree[0])
            {
                if (node.Snapshot.Equals(snapshot)) return node;
                var found = FindNode(node.ChildSnapshotList, snapshot);
                if (found != null) return found;
            }
            return null;
        }

        internal static VirtualMachineSnapshotTree[] Without(VirtualMachineSnapshotTree[] list, ManagedObjectReference snapshot, bool removeChildren, List<ManagedObjectReference> removed)
        {
            var result = new List<VirtualMachineSnapshotTree>();
            foreach (var node in list ?? new VirtualMachineSnapshotTree[0])
            {
                if (node.Snapshot.Equals(snapshot))
                {
                    removed.Add(node.Snapshot);
                    if (removeChildren) Collect(node.ChildSnapshotList, removed);
                    else result.AddRange(node.ChildSnapshotList);
                    continue;
                }
                node.ChildSnapshotList = Without(node.ChildSnapshotList, snapshot, removeChildren, removed);
                result.Add(node);
            }
            return result.ToArray();
        }

        private static void Collect(VirtualMachineSnapshotTree[] list, List<ManagedObjectReference> removed)
        {
            foreach (var node in list ?? new VirtualMachineSnapshotTree[0])
            {
                removed.Add(node.Snapshot);
                Collect(node.ChildSnapshotList, removed);
            }
        }

        internal static VirtualMachineSnapshotTree ParentOf(VirtualMachineSnapshotTree[] list, ManagedObjectReference snapshot, VirtualMachineSnapshotTree parent = null)
        {
            foreach (var node in list ?? new VirtualMachineSnapshotTree[0])
            {
                if (node.Snapshot.Equals(snapshot)) return parent;
                var found = ParentOf(node.ChildSnapshotList, snapshot, node);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class VirtualMachineSnapshot : ViewBase
    {
        public ManagedObjectReference Vm { get; set; }
        internal VirtualDevice[] Saved { get; set; }

        private VirtualMachine Machine => Inventory.Require<VirtualMachine>(Vm);

        // Brings the VM back to the devices and power state saved in the snapshot.
        public void RevertToSnapshot(ManagedObjectReference host, bool? suppressPowerOn)
        {
            var vm = Machine;
            var node = VirtualMachine.FindNode(vm.Snapshot?.RootSnapshotList, MoRef) ?? throw VimException.Fault("The snapshot no longer exists.");
            if (host != null) vm.Runtime.Host = Inventory.Require<HostSystem>(host).MoRef;
            vm.Config.Hardware.Device = Saved.Select(Inventory.Copy).ToArray();
            vm.SetPower(node.State == VirtualMachinePowerState.poweredOn && suppressPowerOn == true ? VirtualMachinePowerState.poweredOff : node.State);
            vm.Snapshot.CurrentSnapshot = MoRef;
            vm.Refresh();
        }

        /// <summary>
        /// The consolidate argument is ignored, so no disks are merged; vSphere consolidates the
        /// disks unless consolidate is false.
        /// </summary>
        public void RemoveSnapshot(bool removeChildren, bool? consolidate)
        {
            var vm = Machine;
            var info = vm.Snapshot;
            if (VirtualMachine.FindNode(info?.RootSnapshotList, MoRef) == null) throw VimException.Fault("The snapshot no longer exists.");
            var parent = VirtualMachine.ParentOf(info.RootSnapshotList, MoRef);
            var removed = new List<ManagedObjectReference>();
            info.RootSnapshotList = VirtualMachine.Without(info.RootSnapshotList, MoRef, removeChildren, removed);
            if (info.CurrentSnapshot != null && removed.Contains(info.CurrentSnapshot)) info.CurrentSnapshot = parent?.Snapshot;
            foreach (var r in removed) Inventory.Remove(r);
            if (info.RootSnapshotList.Length == 0) vm.Snapshot = null;
        }
    }
}
