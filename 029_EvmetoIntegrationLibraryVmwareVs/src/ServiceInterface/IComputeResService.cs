/*
 * Declares queries against a compute resource addressed by MoRef: guest OS and disk-controller
 * lookups keyed by a guest OS id, and listings of compute resources. GetGuestOsId maps a full
 * guest OS name to the id string that the controller and NIC queries take. Listings come in two
 * shapes. One returns a list. The other pushes each item into an ICollectionPublisher that the
 * caller collects from.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IComputeResService
    {
        ICollection<string> GetSupportedDiskControllers(MoRef computeResRef, string guestOsId);
        string GetRecommendedScsiController(MoRef computeResRef, string guestOsId);
        string GetGuestOsId(MoRef computeResRef, string guestOsFullName);
        int? GetIdeControllerKey(MoRef computeResRef);
        IList<string> GetCdromBackingOptions(MoRef computeResRef);

        void GetGuestOs(MoRef computeResRef, ICollectionPublisher<IVsphereGuestOs> publisher);
        void GetNics(MoRef computeResRef, string guestOsId, ICollectionPublisher<IVsphereNicOption> publisher);

        IVsphereComputeResource GetComputeResource(MoRef computeResRef);
        
        /// <summary>
        /// The false default for excludeCluster is bound at the call site from this declaration.
        /// Callers typed as this interface get it whatever default an implementation declares.
        /// </summary>
        IList<IVsphereComputeResource> GetComputeResources(NameValueCollection filters, bool excludeCluster = false);
        IList<IVsphereComputeResource> GetClusterComputeResources(NameValueCollection filters);
        void GetComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher);
        void GetClusterComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher);
        IList<IVsphereComputeResource> GetComputeResources(MoRef datacenterRef, bool excludeCluster = false);
        IList<IVsphereComputeResource> GetClusterComputeResources(MoRef datacenterRef);
    }
}
