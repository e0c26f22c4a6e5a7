/*
 * Declares folder queries, VM creation and moving a VM into a folder. The publisher form of
 * GetFolders takes no filters, unlike the list form.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

using System.Collections.Generic;
using System.Collections.Specialized;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public interface IFolderService
    {
        MoRef CreateVm(CreateVmInfo info);
        IVsphereFolder GetFolder(MoRef folderRef);
        IList<IVsphereFolder> GetFolders(NameValueCollection filters = null);
        void GetFolders(ICollectionPublisher<IVsphereFolder> publisher);
        void MoveVmIntoFolder(MoveVmInfo info);
    }
}
