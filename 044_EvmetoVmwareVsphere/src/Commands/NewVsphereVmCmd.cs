/*
 * Creates a virtual machine from a template as a PowerShell cmdlet and writes the new object's
 * reference out as a string. ProcessCmd copies the five required identifiers into a
 * CreateVmFromTemplateInfo and adds the host, customization spec and disk provisioning only when
 * they are supplied. It then hands the info to CreateVmFromTemplate, which opens a service for
 * that one call. The base class runs its license check before ProcessCmd is reached.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsCommon.New, "VsphereVm")]
    [OutputType(typeof(string))]
    public class NewVsphereVmCmd : VsphereCmdBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string FolderId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string TemplateId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string DatastoreId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ResourcePoolId { get; set; }

        [Parameter(Mandatory = false)]
        public string HostId { get; set; }

        [Parameter(Mandatory = false)]
        public string CustomSpec { get; set; }

        [Parameter(Mandatory = false)]
        public string DiskProvision { get; set; }

        protected override void ProcessCmd()
        {
            // The five required values are already non-empty here, because ValidateNotNullOrEmpty
            // rejects them before the cmdlet body runs.
            var createVmInfo = new CreateVmFromTemplateInfo()
            {
                VmName = Name, FolderMor = FolderId, TemplateMor = TemplateId, DatastoreMor = DatastoreId, ResPoolMor = ResourcePoolId
            };

            // Both null and empty leave HostMor at whatever CreateVmFromTemplateInfo starts with.
            if (!HostId.IsNullOrEmpty())
            {
                createVmInfo.HostMor = HostId;
            }

            if (!CustomSpec.IsNullOrEmpty())
            {
                createVmInfo.CustomSpecName = CustomSpec;
            }

            // Only null is tested, unlike the two checks above, so an empty string still adds one
            // disk entry whose provisioning is empty.
            if (DiskProvision != null)
            {
                createVmInfo.DiskDriveInfo.Add(new DiskDriveInfo(){ DiskProvisioning = DiskProvision });
            }

            var mor = CreateVmFromTemplate(createVmInfo);
            // Writes a string, which matches the OutputType declared on the class.
            WriteObject(mor.ToString());
        }

        private MoRef CreateVmFromTemplate(CreateVmFromTemplateInfo info)
        {
            // A new service is built from the current Connection and disposed as soon as the call
            // returns, so no service outlives one record.
            using (var vSphereService = new VsphereService(ServiceConfig, false))
            {
                return vSphereService.Vm.CreateVmFromTemplate(info);
            }
        }
    }
}
