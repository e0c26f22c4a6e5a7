/*
 * Declares datacenter operations: starting a VM against a given datacenter, which returns a
 * string, and reading one datacenter or many, either as a list or pushed through a publisher.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IDatacenterService
    {
        string StartVm(MoRef vmRef, MoRef datacenterRef, StartVmOptions options);
        IVsphereDatacenter GetDatacenter(MoRef datacenterRef);
        IList<IVsphereDatacenter> GetDatacenters(NameValueCollection filters = null);
        void GetDatacenters(NameValueCollection filters, ICollectionPublisher<IVsphereDatacenter> publisher);
    }
}
