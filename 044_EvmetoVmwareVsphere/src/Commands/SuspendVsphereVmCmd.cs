/*
 * Implements Suspend-VsphereVm, which suspends each VM given either by ID or by the "VM ID"
 * property of piped objects, using one VsphereService for the batch. Each ID is written after its
 * suspend call returns, and the command does not wait for a resulting state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsLifecycle.Suspend, "VsphereVm", DefaultParameterSetName = "Default")]
    [OutputType(typeof(string))]
    public class SuspendVsphereVmCmd : VsphereCmdBase
    {
        /// <summary>
        /// VM object or vSphere VM ID
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = "ById", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string[] VmId { get; set; }

        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                SuspendVm(VmId);
            }
            else
            {
                SuspendVm(InputObject);
            }
        }

        private void SuspendVm(PSObject[] inputObject)
        {
            // Objects without a "VM ID" property, or with a null value in it, are dropped. The
            // query is lazy and runs inside the loop.
            IEnumerable<string> vmIds = inputObject.Select(o =>
            {
                var member = o.Properties["VM ID"];
                object memberValue = member?.Value;
                return memberValue?.ToString();
            })
            .Where(id => id != null);

            SuspendVm(vmIds);
        }

        private void SuspendVm(IEnumerable<string> vmIds)
        {
            using (var service = new VsphereService(ServiceConfig, false))
            {
                // A failure on one VM stops the loop. IDs written before it were already
                // suspended, and later ones are not attempted.
                foreach (var vmId in vmIds)
                {
                    MoRef vmRef = MoRef.VmRef(vmId);
                    service.Vm.SuspendVm(vmRef);

                    // Output something to the console to show we're alive if we're suspending lots of VMs
                    WriteObject(vmId);
                }
            }
        }
    }
}
