using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using ServiceExceptionFactory = Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ExceptionFactory;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Restart a Vsphere virtual machine.</para>
    /// </summary>
    [Cmdlet(VerbsLifecycle.Restart, "VsphereVm", DefaultParameterSetName = "Default")]
    [OutputType(typeof(string))]
    public class RestartVsphereVmCmd : VsphereCmdBase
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
        /// <para type="description">If true, restarts using the VM's operating system restart. Reboot requires VMware tools and hardware version 7 or greater.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        [ValidateNotNull]
        public bool RebootGuestOs { get; set; } = true;

        /// <summary>
        /// <para type="description">Amount of time to wait for the VM to restart or, if waiting for a specific VM state is used, for the VM to enter that state. Default: 300, minimum 30. The timeout only applies for one transition: eg the time taken to stop or restart the VM and, if selected, the time taken to start the VM.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public uint TimeoutSeconds { get; set; }

        /// <summary>
        /// <para type="description">If a non-default value is provided, the cmdlet will wait for the specified state before completing. If Wait for VM to be started is selected, and Guest OS Toolset is installed, the VM will be accessible when restart completes.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string WaitForVmState { get; set; } = "Do Not Wait";

        protected override void ProcessCmd()
        {
            // The ById set takes VM IDs directly, and the default set extracts them from the piped
            // Get-VariableState objects.
            if (ParameterSetName == "ById")
            {
                RestartVm(VmId);
                return;
            }

            RestartVm(InputObject);
        }

        private void RestartVm(IEnumerable<PSObject> inputObject)
        {
            // Objects without a "VM ID" value are skipped silently.
            var vmIds = inputObject
                .Select(o => o.Properties["VM ID"]?.Value?.ToString())
                .Where(id => id != null);

            RestartVm(vmIds);
        }

        private void RestartVm(IEnumerable<string> vmIds)
        {
            using var service = new VsphereService(ServiceConfig, false);
            foreach (var vmId in vmIds)
            {
                RestartVm(vmId, service);
                WriteObject(vmId);
            }
        }

        private void RestartVm(string vmId, IVsphereService service)
        {
            var vmRef = MoRef.VmRef(vmId);

            // With "Do Not Wait", a single guest reboot or hard reset is issued and the method
            // returns at once. Any other wait state turns the restart into stop, wait, start,
            // wait, so completion can be observed.
            if (RebootGuestOs)
            {
                if (WaitForVmState == "Do Not Wait")
                {
                    service.Vm.RebootGuestOs(vmRef);
                    return;
                }

                // The guest shutdown request is followed by StartVm below, which polls until the
                // VM reports "VM Powered Off".
                service.Vm.ShutdownGuestOs(vmRef);
            }
            else
            {
                if (WaitForVmState == "Do Not Wait")
                {
                    service.Vm.ResetVm(vmRef, false);
                    return;
                }

                service.Vm.StopVm(vmRef, false);
            }

            StartVm(
                vmId,
                service);
        }

        /// <summary>
        /// Each wait gets the full TimeoutSeconds, so the total can reach twice that value. A
        /// timeout while waiting for power-off throws before the start is issued, leaving the VM
        /// stopped.
        /// </summary>
        private void StartVm(string vmId, IVsphereService service)
        {
            var waitResult = VmWaiter.WaitForVm(
                vmId,
                "VM Powered Off",
                (int)TimeoutSeconds,
                service);

            if (waitResult.TimedOut)
            {
                throw ServiceExceptionFactory.OperationTimedOut("Restart VM");
            }

            // The VM is started through its datacenter, so the datacenter is looked up for each
            // VM.
            var datacenterMor = service.Vm.GetVmDatacenter(MoRef.VmRef(vmId));
            service.Datacenter.StartVm(MoRef.VmRef(vmId), datacenterMor, null);

            // The second wait targets the state the caller requested, such as a started VM.
            waitResult = VmWaiter.WaitForVm(
                vmId,
                WaitForVmState,
                (int)TimeoutSeconds,
                service);

            if (waitResult.TimedOut)
            {
                throw ServiceExceptionFactory.OperationTimedOut("Restart VM");
            }
        }
    }
}
