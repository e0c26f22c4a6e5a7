/*
 * Adds an optional Folder discovery listing the VM folders of a datacenter, and adds a FolderId
 * parameter when no folder is selected. The mandatory entry point is named DesignMandatory.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class FolderDesigner : VsphereObjectDesigner
    {
        public FolderDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public void DesignWithOptionalParam(string datacenter)
        {
            DesignFolder(datacenter, false);
        }

        public void DesignMandatory(string datacenter)
        {
            DesignFolder(datacenter, true);
        }

        /// <summary>
        /// FolderId is added only when discovery yields null or empty, which includes the case of
        /// no datacenter.
        /// </summary>
        private void DesignFolder(string datacenter, bool isMandatory)
        {
            var discoveredValue = DesignFolderDiscovery(datacenter);
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return;
            }

            DesignFolderParam(isMandatory);
        }

        private string DesignFolderDiscovery(string datacenter)
        {
            // Without a datacenter there is no folder list, so no discovery is added and
            // DesignFolder falls through to the parameter.
            if (datacenter.IsNullOrEmpty())
            {
                return null;
            }

            var folders = Provider.ListVmFolders(datacenter);

            // Read with "Datacenter" as the related discovery name.
            var selection = Context.GetSelection("Folder", "Datacenter");

            Context
                .AddDiscovery("Folder")
                .WithOptions(folders)
                .WithValue(selection)
                .IsOptional();

            return selection;
        }

        private void DesignFolderParam(bool isMandatory)
        {
            Context.AddParameter("FolderId").WithDisplayName("Folder ID").WithDataType(typeof(string)).IsMandatory(isMandatory);
        }
    }
}
