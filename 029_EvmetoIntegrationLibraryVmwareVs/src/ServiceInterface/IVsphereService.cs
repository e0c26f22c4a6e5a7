/*
 * Groups the service interfaces and a shared config behind one object, so callers reach each area
 * through a property such as Vm or Datastore.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IVsphereService
    {
        VsphereServiceConfig Config { get; }
        IDatacenterService Datacenter { get; }
        IVmService Vm { get; }
        IFolderService Folder { get; }
        IHostService Host { get; }
        IDatastoreService Datastore { get; }
        IResPoolService ResPool { get; }
        IComputeResService ComputeResource { get; }
        INetworkService Network { get; }
        ICustomFieldsService CustomFieldsService { get; }
        ICustomSpecService CustomSpecService { get; }
    }
}
