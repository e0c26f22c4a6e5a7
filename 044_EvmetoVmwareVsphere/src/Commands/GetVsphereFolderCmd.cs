/*
 * Fetches vSphere folders for a GetVsphereObjectCmd and writes them to that command's output as
 * PSObjects built from Common.vSphereObject.Folder.Fields. When the parent's FolderId has entries,
 * each id is looked up one by one; otherwise the parent's Filters drive a single filtered query.
 * Both paths open a VsphereService and dispose it when they finish.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Get Vsphere Folders</para>
    /// <para type="description">Queries and outputs the folders in Vsphere </para>
    /// <para type="link">Update-VsphereVm</para>
    /// </summary>
    public class GetVsphereFolderCmd : VsphereCmdBase
    {
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereFolderCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;
            // Copies the parent's Connection onto this helper before any service is opened.
            Connection = cmd.Connection;
        }

        public void Process()
        {
            ProcessCmd();
        }

        protected override void ProcessCmd()
        {
            if (!_cmd.FolderId.IsNullOrEmpty())
            {
                GetFolder(_cmd.FolderId);
            }
            else
            {
                GetFolders(_cmd.Filters);
            }
        }

        private void GetFolder(string[] folderIds)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string s in folderIds)
                {
                    MoRef folderRef = MoRef.FolderRef(s);

                    IVsphereFolder obj = svc.Folder.GetFolder(folderRef);
                    // Each folder is written on its own as soon as it is fetched. A failing lookup
                    // stops the loop, with earlier folders already emitted.
                    _cmd.WriteObject(ToPsObject(obj));
                }
            }
        }

        private void GetFolders(PSObject[] filters)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                NameValueCollection vsphereFilters = BuildVsphereFilters(filters);
                var vms = svc.Folder.GetFolders(vsphereFilters);
                // The second argument makes PowerShell enumerate the sequence and emit each folder
                // separately. Enumeration, and with it each ToPsObject call, happens here, before
                // the service is disposed.
                _cmd.WriteObject(vms.Select(ToPsObject), true);
            }
        }

        private static PSObject ToPsObject(IVsphereFolder folder)
        {
            return ToPsObject(folder, Common.vSphereObject.Folder.Fields);
        }

        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            return new VsphereFilterBuilder(Common.vSphereObject.Folder.Fields, filters).Build();
        }
    }
}
