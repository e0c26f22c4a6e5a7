/*
 * Declares the read operations of a vSphere object source in one interface. Lookups of a single
 * object take an identifier string and return that object. Queries over many objects return
 * nothing and instead hand their results to an ICollectionPublisher that the caller passes in, and
 * most of them are narrowed by a NameValueCollection of filters.
 */
using System.Collections.Specialized;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public interface IVsphereObjectDomain
    {
        IVsphereVm GetVm(string vmMor);
        /// <summary>
        /// The caller must provide the publisher, because the matching VMs are handed to it rather
        /// than returned.
        /// </summary>
        void GetVms(NameValueCollection filters, ICollectionPublisher<IVsphereVm> publisher);
        IVsphereVmStatus GetVmStatus(string vmMor);
        void GetVmDevice(string vmMor, ICollectionPublisher<IVsphereDevice> publisher);
        void GetVmVirtualDisk(string vmMor, ICollectionPublisher<IVsphereVirtualDisk> publisher);
        IVsphereResPool GetResPool(string resPoolMor);
        void GetResPools(NameValueCollection filters, ICollectionPublisher<IVsphereResPool> publisher);
        void GetNics(string computeResMor, string guestOsId, ICollectionPublisher<IVsphereNicOption> publisher);
        IVsphereNetwork GetNetwork(string networkMor);
        /// <summary>
        /// This overload adds a compute-resource identifier next to the filters, while the overload
        /// below takes only the filters.
        /// </summary>
        void GetNetworks(string computeResMor, NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher);
        void GetNetworks(NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher);
        IVsphereHost GetHost(string hostMor);
        void GetHosts(NameValueCollection filters, ICollectionPublisher<IVsphereHost> publisher);
        void GetGuestOs(string computeResMor, ICollectionPublisher<IVsphereGuestOs> publisher);
        void GetFolders(ICollectionPublisher<IVsphereFolder> publisher);
        IVsphereDatastore GetDatastore(string datastoreMor);
        void GetDatastores(string computeResMor, NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher);
        void GetDatastores(NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher);
        void GetDatacenters(NameValueCollection filters, ICollectionPublisher<IVsphereDatacenter> publisher);
        IVsphereDatacenter GetDatacenter(string datacenterMor);
        IVsphereGuestInfo GetVmGuestInfo(string vmMor);
        IVsphereComputeResource GetComputeResource(string computeResMor);
        void GetComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher);
        /// <summary>
        /// Uses the same publisher element type as GetComputeResources, so cluster results come in
        /// the same IVsphereComputeResource shape.
        /// </summary>
        void GetClusterComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher);
    }
}
