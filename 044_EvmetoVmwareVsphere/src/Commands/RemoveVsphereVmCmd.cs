using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Remove a Vsphere virtual machine.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "VsphereVm", DefaultParameterSetName = "Default")]
    [OutputType(typeof(string))]
    public class RemoveVsphereVmCmd : VsphereCmdBase
    {
        /// <summary>
        /// <para type="description">
        /// Hashtable of output from Get-VariableState.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "Default", ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        /// <summary>
        /// <para type="description">Vsphere VM ID, eg vm-123</para>
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string[] VmId { get; set; }

        /// <summary>
        /// <para type="description">If true, the virtual machine's config file, disks and snapshots of the virtual machine are deleted on the underlying storage. If false, the virtual machine is unregistered and the files are not deleted. Note that if multiple virtual machines share the same disk files the disks are not deleted if any of the virtual machines referencing them are not deleted.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public SwitchParameter DeleteFromDisk { get; set; } = false;

        /// <summary>
        /// The ById set takes VM IDs directly, and the default set extracts them from the piped
        /// Get-VariableState objects.
        /// </summary>
        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                RemoveVm(VmId);
                return;
            }

            RemoveVm(InputObject);
        }

        private void RemoveVm(IEnumerable<PSObject> inputObject)
        {
            // Objects without a "VM ID" property, or with a null value, are silently skipped
            // rather than rejected. Duplicate IDs are not removed, so the same VM would be removed
            // twice.
            var vmIds = inputObject
                .Select(o => o.Properties["VM ID"]?.Value?.ToString())
                .Where(id => id != null);

            RemoveVm(vmIds);
        }

        private void RemoveVm(IEnumerable<string> vmIds)
        {
            // The query is evaluated lazily inside this loop, so extraction and removal interleave
            // on one shared service connection.
            using var service = new VsphereService(ServiceConfig, false);
            foreach (var vmId in vmIds)
            {
                RemoveVm(vmId, service);
                // The ID is written only after its removal succeeds. An exception stops the
                // remaining VMs, but the ones already removed stay removed.
                WriteObject(vmId);
            }
        }

        private void RemoveVm(string vmId, VsphereService service)
        {
            var vmRef = MoRef.VmRef(vmId);

            // DeleteFromDisk destroys the VM and its files. Without it the VM is only unregistered
            // and its files remain on storage.
            if (DeleteFromDisk)
            {
                service.Vm.DestroyVm(vmRef);
            }
            else
            {
                service.Vm.UnregisterVm(vmRef);
            }
        }
    }
}
