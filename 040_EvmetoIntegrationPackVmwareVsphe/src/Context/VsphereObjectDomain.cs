/*
 * Looks up vSphere objects: VMs, hosts, networks, datastores, datacenters, resource pools, folders
 * and compute resources. Each method first validates its inputs, throwing on a missing MOR string,
 * filter collection or publisher. It then turns MOR strings into typed references with MoRef and
 * delegates to the matching sub-service of the shared Service. Single-object getters return the
 * service's result, while collection getters return nothing and hand the caller's publisher to the
 * service to receive results.
 */
using System.Collections.Specialized;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public class VsphereObjectDomain : DomainBase, IVsphereObjectDomain
    {
        /// <summary>
        /// All work goes through the base class's Service; the class holds no other state.
        /// </summary>
        public VsphereObjectDomain(IVsphereService service) : base(service)
        {

        }

        public IVsphereVmStatus GetVmStatus(string vmMor)
        {
            // Validation runs before MoRef conversion, so an empty MOR fails with a named
            // missing-input error instead of reaching MoRef.
            ValidateRequiredInput("VM (MOR)", vmMor);

            var vmRef = MoRef.VmRef(vmMor);
            return Service.Vm.GetVmStatus(vmRef);
        }
        public void GetVmDevice(string vmMor, ICollectionPublisher<IVsphereDevice> publisher)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);
            // Inputs are checked in order, so when both are missing the VM MOR error is the one
            // thrown.
            ValidateRequiredInput("Publisher", publisher);

            var vmRef = MoRef.VmRef(vmMor);
            Service.Vm.GetVmDevices(vmRef, publisher);
        }
        /// <summary>
        /// Same shape as GetVmDevice but scoped to virtual disks.
        /// </summary>
        public void GetVmVirtualDisk(string vmMor, ICollectionPublisher<IVsphereVirtualDisk> publisher)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);
            ValidateRequiredInput("Publisher", publisher);

            var vmRef = MoRef.VmRef(vmMor);
            Service.Vm.GetVmVirtualDisks(vmRef, publisher);
        }
        /// <summary>
        /// Filters are only null-checked, so an empty NameValueCollection is accepted and passed to
        /// the service unchanged.
        /// </summary>
        public void GetVms(NameValueCollection filters, ICollectionPublisher<IVsphereVm> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.Vm.GetVms(filters, publisher);
        }
        public IVsphereVm GetVm(string vmMor)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);

            var vmRef = MoRef.VmRef(vmMor);
            return Service.Vm.GetVm(vmRef);
        }

        public IVsphereResPool GetResPool(string resPoolMor)
        {
            // Each getter names its own input in the error, here "Resource Pool (MOR)", so the
            // message points at the right field.
            ValidateRequiredInput("Resource Pool (MOR)", resPoolMor);
            
            var resPoolRef = MoRef.ResPoolRef(resPoolMor);
            return Service.ResPool.GetResPool(resPoolRef);   
        }
        public void GetResPools(NameValueCollection filters, ICollectionPublisher<IVsphereResPool> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.ResPool.GetResPools(filters, publisher);
        }

        /// <summary>
        /// Both the compute resource and the guest OS ID are required. The guest OS ID goes to the
        /// service as a plain string, not as a MoRef reference.
        /// </summary>
        public void GetNics(string computeResMor, string guestOsId, ICollectionPublisher<IVsphereNicOption> publisher)
        {
            ValidateRequiredInput("Compute Resource (MOR)", computeResMor);
            ValidateRequiredInput("Guest OS ID", guestOsId);
            ValidateRequiredInput("Publisher", publisher);

            var computeResRef = MoRef.ComputeResRef(computeResMor);
            Service.ComputeResource.GetNics(computeResRef, guestOsId, publisher);
        }

        public IVsphereNetwork GetNetwork(string networkMor)
        {
            ValidateRequiredInput("Network (MOR)", networkMor);

            var networkRef = MoRef.NetworkRef(networkMor);
            return Service.Network.GetNetwork(networkRef);
        }
        /// <summary>
        /// This overload scopes the network search to one compute resource; the overload below
        /// searches by filters alone.
        /// </summary>
        public void GetNetworks(string computeResMor, NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher)
        {
            ValidateRequiredInput("Compute Resource (MOR)", computeResMor);
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);
            
            var computeResRef = MoRef.ComputeResRef(computeResMor);
            Service.Network.GetNetworks(computeResRef, filters, publisher);
        }
        public void GetNetworks(NameValueCollection filters, ICollectionPublisher<IVsphereNetwork> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.Network.GetNetworks(filters, publisher);
        }

        /// <summary>
        /// Follows the same validate, convert and delegate pattern as the other single-object
        /// getters, using a host reference.
        /// </summary>
        public IVsphereHost GetHost(string hostMor)
        {
            ValidateRequiredInput("Host (MOR)", hostMor);

            var hostRef = MoRef.HostRef(hostMor);
            return Service.Host.GetHost(hostRef);
        }
        public void GetHosts(NameValueCollection filters, ICollectionPublisher<IVsphereHost> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.Host.GetHosts(filters, publisher);
        }

        /// <summary>
        /// Guest OS options are listed per compute resource, so only its MOR and the publisher are
        /// needed.
        /// </summary>
        public void GetGuestOs(string computeResMor, ICollectionPublisher<IVsphereGuestOs> publisher)
        {
            ValidateRequiredInput("Compute Resource (MOR)", computeResMor);
            ValidateRequiredInput("Publisher", publisher);

            var computeResRef = MoRef.ComputeResRef(computeResMor);
            Service.ComputeResource.GetGuestOs(computeResRef, publisher);
        }

        /// <summary>
        /// Takes no filters or MOR; only the publisher is checked before the folder service is
        /// called.
        /// </summary>
        public void GetFolders(ICollectionPublisher<IVsphereFolder> publisher)
        {
            ValidateRequiredInput("Publisher", publisher);

            Service.Folder.GetFolders(publisher);
        }

        public IVsphereDatastore GetDatastore(string datastoreMor)
        {
            ValidateRequiredInput("Datastore (MOR)", datastoreMor);

            var datastoreRef = MoRef.DatastoreRef(datastoreMor);
            return Service.Datastore.GetDatastore(datastoreRef);
        }
        /// <summary>
        /// Compute-resource-scoped datastore search, mirroring the scoped GetNetworks overload.
        /// </summary>
        public void GetDatastores(string computeResMor, NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher)
        {
            ValidateRequiredInput("Compute Resource (MOR)", computeResMor);
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            var computeResRef = MoRef.ComputeResRef(computeResMor);
            Service.Datastore.GetDatastores(computeResRef, filters, publisher);
        }
        public void GetDatastores(NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.Datastore.GetDatastores(filters, publisher);
        }

        public void GetDatacenters(NameValueCollection filters, ICollectionPublisher<IVsphereDatacenter> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.Datacenter.GetDatacenters(filters, publisher);
        }
        /// <summary>
        /// Returns a single datacenter, whereas GetDatacenters pushes results into a publisher.
        /// </summary>
        public IVsphereDatacenter GetDatacenter(string datacenterMor)
        {
            ValidateRequiredInput("Datacenter (MOR)", datacenterMor);

            var datacenterRef = MoRef.DatacenterRef(datacenterMor);
            return Service.Datacenter.GetDatacenter(datacenterRef);
        }

        /// <summary>
        /// Guest information comes from the VM sub-service, keyed by the same kind of VM reference
        /// as GetVm.
        /// </summary>
        public IVsphereGuestInfo GetVmGuestInfo(string vmMor)
        {
            ValidateRequiredInput("VM (MOR)", vmMor);

            var vmRef = MoRef.VmRef(vmMor);
            return Service.Vm.GetVmGuestInfo(vmRef);
        }

        public IVsphereComputeResource GetComputeResource(string computeResMor)
        {
            ValidateRequiredInput("Compute Resource (MOR)", computeResMor);

            // The local holds a compute resource reference built by MoRef, not the resource
            // itself.
            var computeResource = MoRef.ComputeResRef(computeResMor);
            return Service.ComputeResource.GetComputeResource(computeResource);
        }
        public void GetComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.ComputeResource.GetComputeResources(filters, publisher);
        }

        /// <summary>
        /// Returns the same IVsphereComputeResource type as GetComputeResources but makes a
        /// separate service call for cluster compute resources.
        /// </summary>
        public void GetClusterComputeResources(NameValueCollection filters, ICollectionPublisher<IVsphereComputeResource> publisher)
        {
            ValidateRequiredInput("Filters", filters);
            ValidateRequiredInput("Publisher", publisher);

            Service.ComputeResource.GetClusterComputeResources(filters, publisher);
        }
    }
}
