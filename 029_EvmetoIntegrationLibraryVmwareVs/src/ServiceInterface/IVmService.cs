/*
 * Declares VM operations: creation from a template, creating, deleting and reverting snapshots,
 * power and guest-OS actions, updates, added devices and relocation. It also reads state, guest
 * info and custom field values. Targets are addressed by MoRef, and larger requests travel as info
 * objects. Device and disk reads come in an enumerable form and a publisher form.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IVmService
    {
        MoRef CreateVmFromTemplate(CreateVmFromTemplateInfo info);
        MoRef CreateVmSnapshot(CreateVmSnapshotInfo info);
        void DeleteVmSnapshot(MoRef vmSnapshotRef, bool removeChildren, bool? consolidate);
        void DestroyVm(MoRef vmRef);
        IVsphereVm GetVm(MoRef vmRef);
        IList<IVsphereVm> GetTemplates(MoRef datacenterRef);
        IList<IVsphereVm> GetNonTemplates(MoRef datacenterRef);
        IList<IVsphereVm> GetVms(NameValueCollection filters);
        IVsphereVmSnapshot GetVmSnapshot(MoRef vmSnapshotRef);
        IList<IVsphereVmSnapshot> GetVmSnapshots(MoRef vmRef);
        void GetVms(NameValueCollection filters, ICollectionPublisher<IVsphereVm> publisher);
        MoRef GetVmDatacenter(MoRef vmRef);
        IEnumerable<IVsphereDevice> GetVmDevices(MoRef vmRef);
        void GetVmDevices(MoRef vmRef, ICollectionPublisher<IVsphereDevice> publisher);
        /// <summary>
        /// ICollectionPublisher is contravariant and IVsphereVirtualDisk derives from
        /// IVsphereDevice, so a publisher of IVsphereDevice can be passed here.
        /// </summary>
        void GetVmVirtualDisks(MoRef vmRef, ICollectionPublisher<IVsphereVirtualDisk> publisher);
        IEnumerable<IVsphereVirtualDisk> GetVmVirtualDisks(MoRef vmRef);
        IVsphereVmStatus GetVmStatus(MoRef vmRef);
        IList<string> GetCdromBackingOptions(MoRef vmRef);
        IVsphereGuestInfo GetVmGuestInfo(MoRef vmRef);
        void RebootGuestOs(MoRef vmRef);
        void RevertToVmSnapshot(MoRef vmSnapshotRef, MoRef hostRef, bool? suppressPowerOn);
        /// <summary>
        /// wait defaults to true for callers typed as this interface. ResetVm and StopVm take the
        /// flag; SuspendVm and ShutdownGuestOs do not.
        /// </summary>
        void ResetVm(MoRef vmRef, bool wait = true);
        void StopVm(MoRef vmRef, bool wait = true);
        void SuspendVm(MoRef vmRef);
        void ShutdownGuestOs(MoRef vmRef);
        void UnregisterVm(MoRef vmRef);
        void UpdateVm(UpdateVmInfo updateInfo);
        void AddVmDevice(AddVmDeviceInfo addVmDeviceInfo);
        void VerifyVmExists(MoRef vmRef);
        void RelocateVm(MoveVmInfo moveVmInfo);
        IList<IVsphereCustomFieldValue> GetCustomFieldValues(MoRef vmRef);
    }
}
