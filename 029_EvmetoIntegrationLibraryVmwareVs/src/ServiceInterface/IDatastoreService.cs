/*
 * Declares datastore lookups by MoRef, by filter, by compute resource or by a list of MoRefs. It
 * also declares default-datastore queries per compute resource and a file search by folder and
 * name pattern. Filtered queries come in a list-returning form and a publisher-pushing form with
 * matching parameters.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IDatastoreService
    {
        string GetDatastoreName(MoRef datastoreRef);
        string GetDefaultDatastoreName(MoRef computeResRef);
        MoRef GetDefaultDatastore(MoRef computeResRef);
        IVsphereDatastore GetDatastore(MoRef datastoreRef);
        IList<IVsphereDatastore> GetDatastores(NameValueCollection filters);
        IList<IVsphereDatastore> GetDatastores(MoRef computeResRef, NameValueCollection filters);
        void GetDatastores(NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher);
        void GetDatastores(MoRef computeResRef, NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher);
        IList<IVsphereDatastore> GetDatastores(IList<MoRef> datastoreRefs);
        IList<IVsphereDatastore> GetDatastores(MoRef computeResRef);
        ICollection<string> FindFiles(string datastoreFolder, string fileNamePattern);
    }
}
