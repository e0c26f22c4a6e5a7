/*
 * Declares host queries: mapping a host to its compute resource and reading one host. Hosts can be
 * listed by one compute resource, a list of them, or filters. A host's custom field values can be
 * read as key/value pairs.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IHostService
    {
        MoRef GetComputeResource(MoRef hostRef);
        IVsphereHost GetHost(MoRef hostRef);
        IList<IVsphereHost> GetHosts(MoRef computeResRef);
        IList<IVsphereHost> GetHosts(IList<MoRef> computeResList);
        IList<IVsphereHost> GetHosts(NameValueCollection filters);
        void GetHosts(NameValueCollection filters, ICollectionPublisher<IVsphereHost> publisher);
        IList<IVsphereCustomFieldValue> GetCustomFieldValues(MoRef hostRef);
    }
}
