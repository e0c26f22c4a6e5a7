/*
 * Wraps vSphere virtual machine operations behind IVmService: power control, snapshots, cloning,
 * relocation, reconfiguration, device and VM listings, and CD-ROM backing queries. Most public
 * methods first load a VirtualMachine or VirtualMachineSnapshot view through VimClient.GetView
 * with a narrow property list. They then call the matching VMware.Vim method on that view, or wrap
 * the view in a service-interface object. Most server calls catch failures and rethrow them
 * through ErrorUtility.VsphereServiceException with a message naming the operation and reference.
 * The VimClient and VsphereSvc given to the constructor are held by the ServiceUtility base and
 * shared by every call; VsphereSvc also supplies folders, customization specs and the server URL
 * used as a cache key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using VMware.Vim;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;


namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class VmService : ServiceUtility, IVmService
    {
        /// <summary>
        /// Hands both dependencies to ServiceUtility; this class declares no fields of its own.
        /// </summary>
        public VmService(VimClient vimClient, VsphereService vsphereSvc) : base(vimClient, vsphereSvc)
        {
        }

        /// <summary>
        /// With wait true the blocking PowerOffVM call is used; with wait false PowerOffVM_Task
        /// returns a task reference that CheckTaskError inspects. Only Name is fetched because the
        /// view serves just as the target of the power call.
        /// </summary>
        public void StopVm(MoRef vmRef, bool wait = true)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            string ex = string.Format(CultureInfo.InvariantCulture, "StopVm error for {0}", vmRef);

            try
            {
                if (wait)
                {
                    vm.PowerOffVM();
                }
                else
                {
                    ManagedObjectReference taskRef = vm.PowerOffVM_Task();
                    // A task error becomes a VsphereServiceException inside the try, so one of the
                    // catch clauses below wraps it again under the StopVm message.
                    CheckTaskError(taskRef);
                }
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Delegates to the base-class overload and discards its second output; a true result means
        /// the task failed, and its message becomes the exception text.
        /// </summary>
        private void CheckTaskError(ManagedObjectReference taskRef)
        {
            if (CheckTaskError(taskRef, out _, out string errMsg))
            {
                throw new VsphereServiceException(errMsg);
            }
        }

        /// <summary>
        /// Asks the guest to shut down through ShutdownGuest rather than powering the VM off as
        /// StopVm does; failures are wrapped with the VM reference.
        /// </summary>
        public void ShutdownGuestOs(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            string ex = string.Format(CultureInfo.InvariantCulture, "ShutdownGuestOs error for {0}", vmRef);

            try
            {
                vm.ShutdownGuest();
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Same load-then-call pattern as ShutdownGuestOs, using SuspendVM.
        /// </summary>
        public void SuspendVm(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            string ex = string.Format(CultureInfo.InvariantCulture, "SuspendVm error for {0}", vmRef);

            try
            {
                vm.SuspendVM();
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Only a null view is reported as missing here; errors raised while loading arrive already
        /// wrapped by GetVm with its own message.
        /// </summary>
        public void VerifyVmExists(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            if (vm == null)
            {
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "VM {0} not found.", vmRef));
            }
        }

        /// <summary>
        /// Loader for single VM views used by every method here that loads one VM; any exception
        /// from GetView, including a failed cast to VirtualMachine, is rethrown as a
        /// VsphereServiceException naming vmRef.
        /// </summary>
        private VirtualMachine GetVm(MoRef vmRef, string[] properties)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "GetVm error for {0}", vmRef);

            try
            {
                return (VirtualMachine)VimClient.GetView(vmRef, properties);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Only the Snapshot property is fetched; a VM with no snapshot info yields an empty list
        /// rather than null.
        /// </summary>
        public IList<IVsphereVmSnapshot> GetVmSnapshots(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Snapshot" }));

            if (vm?.Snapshot == null)
                return new List<IVsphereVmSnapshot>();

            // The walk starts at the root list with no parent, so top-level snapshots get a null
            // ParentMor.
            return TraverseSnapshotTree(vm.Snapshot.RootSnapshotList, vm.Snapshot.CurrentSnapshot, null);
        }

        /// <summary>
        /// Flattens the snapshot tree depth-first, adding each node before its children. For roots
        /// A and C, where A has child B and B has child D, the result order is A, B, D, C, and D's
        /// ParentMor is B's reference string. A snapshot is flagged current when its reference
        /// equals currentSnapshot. A null list, such as a leaf's missing child list, ends that
        /// branch with an empty result.
        /// </summary>
        private static IList<IVsphereVmSnapshot> TraverseSnapshotTree(VirtualMachineSnapshotTree[] snapshotTree, ManagedObjectReference currentSnapshot, ManagedObjectReference parentSnapshot)
        {
            List<IVsphereVmSnapshot> properties = new List<IVsphereVmSnapshot>();

            if (snapshotTree == null)
                return properties;

            foreach (VirtualMachineSnapshotTree item in snapshotTree)
            {
                VsphereVmSnapshot vmSnapshot = new VsphereVmSnapshot(item)
                {
                    IsCurrent = item.Snapshot.Equals(currentSnapshot),
                    ParentMor = parentSnapshot != null ? parentSnapshot.ToString() : null,
                };

                properties.Add(vmSnapshot);

                // The child call passes this snapshot as the parent of its direct children, so
                // recursion depth equals tree depth.
                properties.AddRange(TraverseSnapshotTree(item.ChildSnapshotList, currentSnapshot, item.Snapshot));
            }

            return properties;
        }

        /// <summary>
        /// Resolves one snapshot in two round trips: first the snapshot's owning VM, then that VM's
        /// whole flattened snapshot list, from which the entry whose Mor, rewrapped as a snapshot
        /// reference, equals vmSnapshotRef is returned. If no entry matches, the result is null.
        /// </summary>
        public IVsphereVmSnapshot GetVmSnapshot(MoRef vmSnapshotRef)
        {
            if (vmSnapshotRef == null)
            {
                throw new ArgumentNullException(nameof(vmSnapshotRef));
            }

            VirtualMachineSnapshot vmSnapshot = GetVmSnapshot(vmSnapshotRef, Properties(new[] { "Vm" }));

            // Without an owning VM the snapshot list cannot be fetched, so this case throws
            // instead of returning null.
            if (vmSnapshot?.Vm == null)
            {
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "GetVmSnapshot error for {0}", vmSnapshotRef));
            }

            return GetVmSnapshots(vmSnapshot.Vm).FirstOrDefault(s => vmSnapshotRef.Equals(MoRef.VmSnapshotRef(s.Mor)));
        }

        /// <summary>
        /// Snapshot counterpart of the private GetVm loader, with the same wrapping of fetch and
        /// cast failures.
        /// </summary>
        private VirtualMachineSnapshot GetVmSnapshot(MoRef vmSnapshotRef, string[] properties)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "GetVmSnapshot error for {0}", vmSnapshotRef);
            
            try
            {
                return (VirtualMachineSnapshot)VimClient.GetView(vmSnapshotRef, properties);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Mirrors StopVm's wait handling but has no try block, so exceptions from the reset call
        /// or from CheckTaskError reach the caller unwrapped.
        /// </summary>
        public void ResetVm(MoRef vmRef, bool wait = true)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));

            if (wait)
            {
                vm.ResetVM();
            }
            else
            {
                ManagedObjectReference taskRef = vm.ResetVM_Task();
                CheckTaskError(taskRef);
            }
        }

        /// <summary>
        /// The reboot request goes straight to the view; only failures while loading the view are
        /// wrapped.
        /// </summary>
        public void RebootGuestOs(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            vm.RebootGuest();
        }

        /// <summary>
        /// Finds the datacenter by climbing Parent references, loading each non-datacenter parent
        /// as a Folder to read its own Parent. For a VM in folder F inside datacenter D, the first
        /// pass loads F and the second returns D. Reaching a null parent without a datacenter
        /// yields MoRef.NullMoRef.
        /// </summary>
        public MoRef GetVmDatacenter(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Parent" }));

            ManagedObjectReference folderMor = vm.Parent;
            while (folderMor != null)
            {
                // Matches the exact type string of the reference.
                if (folderMor.Type == "Datacenter")
                {
                    return new MoRef(folderMor);
                }
                // The cast requires each intermediate parent to be a Folder view; this load
                // bypasses GetVm, so its errors are not wrapped.
                Folder folder = (Folder)VimClient.GetView(folderMor, Properties(new[] { "Parent" }));

                folderMor = folder.Parent;
            }

            return MoRef.NullMoRef;
        }

        public IVsphereVmStatus GetVmStatus(MoRef vmRef)
        {
            // Uses the property list published by VsphereVmStatus so the fetched view matches what
            // that wrapper reads.
            VirtualMachine vm = GetVm(vmRef, VsphereVmStatus.Properties);

            return new VsphereVmStatus(vm);
        }

        public IVsphereGuestInfo GetVmGuestInfo(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, VsphereGuestInfo.Properties);
            // Only the Guest object is passed on to the wrapper.
            return new VsphereGuestInfo(vm.Guest);
        }

        /// <summary>
        /// Unregisters through the view; failures of the call itself are not wrapped.
        /// </summary>
        public void UnregisterVm(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            vm.UnregisterVM();
        }

        /// <summary>
        /// Loads the template's device list so its virtual disks can go into the clone spec; the
        /// customization spec is looked up only when a name is given, and a null spec also makes
        /// CloneVm skip its customization check.
        /// </summary>
        public MoRef CreateVmFromTemplate(CreateVmFromTemplateInfo info)
        {
            VirtualMachine template = GetVm(MoRef.VmRef(info.TemplateMor), Properties(new[] { "Name", "Config.Hardware.Device" }));
            
            CustomizationSpec customSpec = GetCustomSpec(info.CustomSpecName);

            var configSpec = new CloneVmFromTemplateConfigSpec(info, GetVmDisks(template), customSpec);

            return CloneVm(template, info.VmName, configSpec);
        }

        /// <summary>
        /// Passes the snapshot options straight through to CreateSnapshot and returns the new
        /// snapshot's reference.
        /// </summary>
        public MoRef CreateVmSnapshot(CreateVmSnapshotInfo info)
        {
            VirtualMachine vm = GetVm(info.VmRef, Properties(new[] { "Name", "Capability" }));
            return CreateSnapshot(vm, info.SnapshotName, info.SnapshotDescription, info.IncludeVmMemory, info.QuiesceGuestFileSystem);
        }

        /// <summary>
        /// Loads the snapshot view, then forwards hostRef and suppressPowerOn unchanged to the
        /// revert.
        /// </summary>
        public void RevertToVmSnapshot(MoRef vmSnapshotRef, MoRef hostRef, bool? suppressPowerOn)
        {
            VirtualMachineSnapshot vmSnapshot = GetVmSnapshot(vmSnapshotRef, Properties(new[] { "Vm" }));
            RevertToSnapshot(vmSnapshot, hostRef, suppressPowerOn);
        }

        public void DeleteVmSnapshot(MoRef vmSnapshotRef, bool removeChildren, bool? consolidate)
        {
            VirtualMachineSnapshot vmSnapshot = GetVmSnapshot(vmSnapshotRef, Properties(new[] { "Vm" }));
            RemoveSnapshot(vmSnapshot, removeChildren, consolidate);
        }

        /// <summary>
        /// The device list is loaded so the VM's disks can go into the relocation spec before the
        /// checked move.
        /// </summary>
        public void RelocateVm(MoveVmInfo info)
        {
            VirtualMachine vm = GetVm(MoRef.VmRef(info.VmMor), Properties(new[] { "Name", "Config.Hardware.Device" }));
            var relocateSpec = new RelocateVmConfigSpec(info, GetVmDisks(vm));
            RelocateVm(vm, relocateSpec);
        }

        /// <summary>
        /// Returns an empty list when the VM, its summary or its custom values are missing.
        /// </summary>
        public IList<IVsphereCustomFieldValue> GetCustomFieldValues(MoRef vmRef)
        {
            var values = new List<IVsphereCustomFieldValue>();

            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name", "Summary.CustomValue" }));

            if (vm?.Summary?.CustomValue == null)
            {
                return values;
            }

            values.AddRange(vm.Summary.CustomValue.Select(v => new VsphereCustomFieldValue(v)));

            return values;
        }

        /// <summary>
        /// Filters the device array to virtual disks lazily; the view must have
        /// Config.Hardware.Device fetched, as both callers here do.
        /// </summary>
        private static IEnumerable<VirtualDisk> GetVmDisks(VirtualMachine vm)
        {
            return vm.Config.Hardware.Device.OfType<VirtualDisk>();
        }

        /// <summary>
        /// A null or empty name means no customization; otherwise the lookup goes through the
        /// shared CustomSpecService, cast to the concrete type for its GetCustomSpec method.
        /// </summary>
        private CustomizationSpec GetCustomSpec(string customSpecName)
        {
            if (string.IsNullOrEmpty(customSpecName))
            {
                return null;
            }

            var specSvc = (CustomSpecService)VsphereSvc.CustomSpecService;
            return specSvc.GetCustomSpec(customSpecName);
        }

        public IVsphereVm GetVm(MoRef vmRef)
        {
            return new VsphereVm(GetVm(vmRef, VsphereVm.Properties));
        }

        /// <summary>
        /// Both template queries filter on Summary.Config.Template and then narrow the results to
        /// the datacenter.
        /// </summary>
        public IList<IVsphereVm> GetTemplates(MoRef datacenterRef)
        {
            return GetVms(datacenterRef, new NameValueCollection { { "Summary.Config.Template", "true" } });
        }

        public IList<IVsphereVm> GetNonTemplates(MoRef datacenterRef)
        {
            return GetVms(datacenterRef, new NameValueCollection { { "Summary.Config.Template", "false" } });
        }

        /// <summary>
        /// Loads all VMs matching filters and every folder, then keeps a VM when its direct parent
        /// is a folder whose type contains VirtualMachine and whose datacenter string equals
        /// datacenterRef. The nested loop makes VMs times folders comparisons, and a VM is added
        /// once per matching folder. VMs whose parent is not such a folder are left out.
        /// </summary>
        private IList<IVsphereVm> GetVms(MoRef datacenterRef, NameValueCollection filters = null)
        {
            IList<IVsphereVm> vms = GetVms(filters);
            IList<IVsphereFolder> folders = VsphereSvc.Folder.GetFolders();

            List<IVsphereVm> foundVms = new List<IVsphereVm>();
            foreach (IVsphereVm vm in vms)
            {
                foreach (IVsphereFolder folder in folders)
                {
                    if (folder.Type.Contains("VirtualMachine") && folder.DatacenterMor == datacenterRef.ToString() && vm.ParentMor == folder.Mor)
                    {
                        foundVms.Add(vm);
                    }
                }
            }
            return foundVms;
        }

        /// <summary>
        /// Searches with no starting entity and the VsphereVm property list; a null search result
        /// gives an empty list.
        /// </summary>
        public IList<IVsphereVm> GetVms(NameValueCollection filters)
        {
            var vms = new List<IVsphereVm>();
            var vmViews = VimClient.FindEntityViews(typeof(VirtualMachine), null, filters, VsphereVm.Properties);

            if (vmViews == null)
            {
                return vms;
            }

            foreach (EntityViewBase vmView in vmViews)
            {
                var vm = (VirtualMachine)vmView;
                vms.Add(new VsphereVm(vm));
            }

            return vms;
        }

        /// <summary>
        /// Streaming variant that pushes each wrapped VM to the publisher instead of building a
        /// list; nothing is published when the search returns null.
        /// </summary>
        public void GetVms(NameValueCollection filters, ICollectionPublisher<IVsphereVm> publisher )
        {
            var vmViews = VimClient.FindEntityViews(typeof(VirtualMachine), null, filters, VsphereVm.Properties);
            if (vmViews == null)
            {
                return;
            }

            foreach (EntityViewBase vmView in vmViews)
            {
                var vm = (VirtualMachine)vmView;
                publisher.AddItem( new VsphereVm(vm) );
            }
        }

        /// <summary>
        /// UpdateVmConfigSpec receives the VM view loaded with Config, the requested changes and
        /// VsphereSvc; the resulting spec is applied in one ReconfigVM call.
        /// </summary>
        public void UpdateVm(UpdateVmInfo updateInfo)
        {
            MoRef vmRef = MoRef.VmRef(updateInfo.VmMor);
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name", "Config" }));

            var configSpec = new UpdateVmConfigSpec(vm, updateInfo, VsphereSvc);

            ReconfigVm(vm, configSpec);
        }

        /// <summary>
        /// Loads the Datastore, ResourcePool and Guest properties as well, for the device spec
        /// builder, then applies the spec through the same ReconfigVm path as UpdateVm.
        /// </summary>
        public void AddVmDevice(AddVmDeviceInfo addVmDeviceInfo)
        {
            MoRef vmRef = MoRef.VmRef(addVmDeviceInfo.VmMor);
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name", "Config", "Datastore", "ResourcePool", "Guest" }));

            var configSpec = new AddVmDeviceConfigSpec(vm, addVmDeviceInfo, VsphereSvc);

            ReconfigVm(vm, configSpec);
        }

        /// <summary>
        /// The VM is loaded when this method runs, but the VsphereDevice wrappers are created
        /// lazily as the caller enumerates.
        /// </summary>
        public IEnumerable<IVsphereDevice> GetVmDevices(MoRef vmRef)
        {
            return GetVm(vmRef, VsphereDevice.Properties).Config.Hardware.Device.Select( device => new VsphereDevice(device));
        }

        /// <summary>
        /// Publishes every device without a type filter, whereas GetVmVirtualDisks passes on only
        /// VirtualDisk entries.
        /// </summary>
        public void GetVmDevices(MoRef vmRef, ICollectionPublisher<IVsphereDevice> publisher)
        {
            foreach (VirtualDevice device in GetVm(vmRef, VsphereDevice.Properties).Config.Hardware.Device)
            {
                publisher.AddItem(new VsphereDevice(device));
            }
        }

        public void GetVmVirtualDisks(MoRef vmRef, ICollectionPublisher<IVsphereVirtualDisk> publisher)
        {
            foreach (VirtualDevice device in GetVm(vmRef, VsphereDevice.Properties).Config.Hardware.Device)
            {
                if( device is VirtualDisk disk )
                {
                    publisher.AddItem(new VsphereVirtualDisk(disk));
                }
            }
        }

        /// <summary>
        /// Same disk selection as the publisher overload, returned as a lazy sequence.
        /// </summary>
        public IEnumerable<IVsphereVirtualDisk> GetVmVirtualDisks(MoRef vmRef)
        {
            return GetVm(vmRef, VsphereDevice.Properties).Config.Hardware.Device.OfType<VirtualDisk>().Select(device => new VsphereVirtualDisk(device));
        }
        /// <summary>
        /// Shared by UpdateVm and AddVmDevice; any failure is rewrapped with the VM's reference.
        /// </summary>
        private static void ReconfigVm(VirtualMachine vm, VirtualMachineConfigSpec configSpec)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "ReconfigVM error for {0}", vm.MoRef);

            try
            {
                vm.ReconfigVM(configSpec);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// The customization check runs outside the try block, so its failures surface unwrapped
        /// and stop the clone before it starts. The clone goes into cloneSpec.FolderRef under
        /// newVmName, and its reference is returned.
        /// </summary>
        private static MoRef CloneVm(VirtualMachine templateVm, string newVmName, CloneVmFromTemplateConfigSpec cloneSpec)
        {
            if (cloneSpec.CustomSpec != null)
            {
                templateVm.CheckCustomizationSpec(cloneSpec.CustomSpec);
            }

            string ex = string.Format(CultureInfo.InvariantCulture, "CloneVm error for {0}", cloneSpec.TemplateRef);

            try
            {
                return (MoRef)templateVm.CloneVM(cloneSpec.FolderRef, newVmName, cloneSpec);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Forwards the memory and quiesce flags unchanged and returns the new snapshot's
        /// reference.
        /// </summary>
        private static MoRef CreateSnapshot(VirtualMachine vm, string name, string description, bool memory, bool quiesce)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "CreateSnapshot error for {0}", vm.MoRef);

            try
            {
                return (MoRef)vm.CreateSnapshot(name, description, memory, quiesce);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Wraps any revert failure with the snapshot's reference.
        /// </summary>
        private void RevertToSnapshot(VirtualMachineSnapshot vmSnapshot, ManagedObjectReference hostRef, bool? suppressPowerOn)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "RevertToSnapshot error for {0}", vmSnapshot.MoRef);

            try
            {
                vmSnapshot.RevertToSnapshot(hostRef, suppressPowerOn);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// removeChildren and consolidate are forwarded as given; failures are wrapped with the
        /// snapshot's reference.
        /// </summary>
        private static void RemoveSnapshot(VirtualMachineSnapshot vmSnapshot, bool removeChildren, bool? consolidate)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "RemoveSnapshot error for {0}", vmSnapshot.MoRef);

            try
            {
                vmSnapshot.RemoveSnapshot(removeChildren, consolidate);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// CheckRelocateVm runs before the try, so a rejected spec throws unwrapped and the move is
        /// never attempted; the move passes no priority.
        /// </summary>
        private void RelocateVm(VirtualMachine vm, RelocateVmConfigSpec relocateSpec)
        {
            string ex = string.Format(CultureInfo.InvariantCulture, "MoveVm error for {0}", vm.MoRef);

            CheckRelocateVm(vm, relocateSpec);

            try
            {
                vm.RelocateVM(relocateSpec, null);
            }
            catch (VimException vimEx)
            {
                throw ErrorUtility.VsphereServiceException(ex, vimEx);
            }
            catch (System.Exception e)
            {
                throw ErrorUtility.VsphereServiceException(ex, e);
            }
        }

        /// <summary>
        /// Loads the server's provisioning checker from the service content and asks it to validate
        /// relocating vm with relocateSpec, passing null as the last argument.
        /// </summary>
        private void CheckRelocateVm(VirtualMachine vm, RelocateVmConfigSpec relocateSpec)
        {
            ManagedObjectReference provisionCheckerMor = VimClient.ServiceContent.VmProvisioningChecker;
            var provisionChecker = (VirtualMachineProvisioningChecker)VimClient.GetView(provisionCheckerMor, null);
            provisionChecker.CheckRelocate(vm.MoRef, relocateSpec, null);
        }

        /// <summary>
        /// Unlike most operations here, failures of the destroy call itself are not wrapped.
        /// </summary>
        public void DestroyVm(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "Name" }));
            vm.Destroy();
        }

        /// <summary>
        /// Collects the distinct backing type names offered for VirtualCdrom devices, in first-seen
        /// order. If one CD-ROM option lists backings X and Y and another lists Y and Z, the result
        /// is X, Y, Z. A null config, hardware option or device option array returns an empty list.
        /// </summary>
        public IList<string> GetCdromBackingOptions(MoRef vmRef)
        {
            var options = new List<string>();
            VirtualMachineConfigOption info = GetConfigOption(vmRef);
            if (info == null)
            {
                return options;
            }

            VirtualHardwareOption hardware = info.HardwareOptions;
            if (hardware == null)
            {
                return options;
            }

            VirtualDeviceOption[] devices = hardware.VirtualDeviceOption;
            if (devices == null)
            {
                return options;
            }

            foreach (VirtualDeviceOption device in devices)
            {
                if (device.Type != "VirtualCdrom")
                {
                    continue;
                }

                foreach (VirtualDeviceBackingOption backing in device.BackingOption)
                {
                    // Contains drops type names already seen in any earlier CD-ROM option.
                    if (!options.Contains(backing.Type))
                    {
                        options.Add(backing.Type);
                    }
                }
            }

            return options;
        }

        /// <summary>
        /// Config options are cached per VM reference and server URL; the factory lambda queries
        /// the environment browser with null arguments, and a null result throws.
        /// </summary>
        private VirtualMachineConfigOption GetConfigOption(MoRef vmRef)
        {
            // The environment browser is resolved before the cache lookup, so its view loads
            // happen on every call.
            EnvironmentBrowser envBrowser = GetEnvBrowser(vmRef);
            VirtualMachineConfigOption obj = VsphereCache.Instance.GetObj<VirtualMachineConfigOption>(vmRef, VsphereSvc.Config.ServerUrl, () => envBrowser.QueryConfigOption(null, null));

            if (obj == null)
            {
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No config options found for {0}", vmRef));
            }

            return obj;
        }

        /// <summary>
        /// Makes two loads: the VM's EnvironmentBrowser reference, then the browser view itself; a
        /// null browser view throws.
        /// </summary>
        private EnvironmentBrowser GetEnvBrowser(MoRef vmRef)
        {
            VirtualMachine vm = GetVm(vmRef, Properties(new[] { "EnvironmentBrowser" }));
            var browser = (EnvironmentBrowser)VimClient.GetView(vm.EnvironmentBrowser, Properties(new[] { "DatastoreBrowser" }));
            if (browser == null)
            {
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No environment browser found for {0}", vmRef));
            }
            return browser;
        }
    }
}
