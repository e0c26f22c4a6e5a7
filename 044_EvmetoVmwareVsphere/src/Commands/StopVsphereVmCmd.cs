/*
 * Implements Stop-VsphereVm, which powers off VMs given either by ID or by the "VM ID" property of
 * piped objects, using one VsphereService for the whole batch. Each VM gets either a guest OS
 * shutdown or a direct stop, depending on ShutdownGuestOs. When WaitForVmPoweredOff is set, the
 * code then waits for the "poweredOff" state and throws on timeout. Each ID is written only after
 * its stop, and any wait, have finished.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsLifecycle.Stop, "VsphereVm", DefaultParameterSetName = "Default")]
    [OutputType(typeof(string))]
    public class StopVsphereVmCmd : VsphereCmdBase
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

        /// <summary>
        /// Defaults to true, so without this parameter the command asks the guest OS to shut down
        /// instead of calling StopVm.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        [ValidateNotNull]
        public bool ShutdownGuestOs { get; set; } = true;

        /// <summary>
        /// Defaults to false, which makes the command return as soon as the stop request has been
        /// issued.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        [ValidateNotNull]
        public bool WaitForVmPoweredOff { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        public uint TimeoutSeconds { get; set; }

        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                StopVm(VmId);
            }
            else
            {
                StopVm(InputObject);
            }
        }

        private void StopVm(IEnumerable<PSObject> inputObject)
        {
            // Objects that lack "VM ID" or hold null in it are skipped without error. The query is
            // evaluated lazily inside the loop.
            IEnumerable<string> vmIds = inputObject.Select(o =>
                {
                    var member = o.Properties["VM ID"];
                    object memberValue = member?.Value;
                    return memberValue?.ToString();
                })
                .Where(id=> id != null);

            StopVm(vmIds);
        }

        private void StopVm(IEnumerable<string> vmIds)
        {
            using (var service = new VsphereService(ServiceConfig, false))
            {
                // An exception for one VM ends the loop, so later IDs are not stopped.
                foreach (var vmId in vmIds)
                {
                    StopVm(vmId, service);
                    
                    // Output something to the console to show we're alive if we're stopping lots of VMs
                    WriteObject(vmId);
                }
            }
        }

        /// <summary>
        /// Unlike Start-VsphereVm, no existence check is made before the stop call.
        /// </summary>
        private void StopVm(string vmId, VsphereService service)
        {
            MoRef vmRef = MoRef.VmRef(vmId);

            if (ShutdownGuestOs)
            {
                service.Vm.ShutdownGuestOs(vmRef);
            }
            else
            {
                service.Vm.StopVm(vmRef, false);
            }

            if (!WaitForVmPoweredOff)
            {
                return;
            }

            // The target state is fixed to "poweredOff", and the timeout is cast to int for
            // VmWaiter.
            WaitResult result = VmWaiter.WaitForVm(vmId, "poweredOff", (int)TimeoutSeconds, service);
            if (result.TimedOut)
            {
                throw ExceptionFactory.OperationTimedOut("Stop VM");
            }
        }
    }
}
