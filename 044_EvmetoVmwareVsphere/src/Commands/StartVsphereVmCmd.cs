/*
 * Implements Start-VsphereVm, which powers on one or more VMs in a given datacenter and writes
 * each VM ID after that VM has started. IDs come either from the VmId array or from the "VM ID"
 * property of piped objects, and both paths end in one loop that shares a single VsphereService.
 * For each VM the code checks that it exists, starts it with options built from
 * OverrideAutomationLevel and ReserveResources, and waits for the state named in WaitForVmState
 * unless that value is "Do Not Wait".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsLifecycle.Start, "VsphereVm", DefaultParameterSetName = "Default")]
    [OutputType(typeof(string))]
    public class StartVsphereVmCmd : VsphereCmdBase
    {
        [Parameter(ParameterSetName = "Default", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = "ById", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string[] VmId { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = true)]
        [Parameter(ParameterSetName = "ById", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string DatacenterId { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        public string OverrideAutomationLevel { get; set; }

        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        public bool ReserveResources { get; set; }

        /// <summary>
        /// "Do Not Wait" is the value that skips waiting. Any other value is passed to VmWaiter as
        /// the target state.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string WaitForVmState { get; set; } = "Do Not Wait";

        /// <summary>
        /// Cast to int before it is handed to VmWaiter.
        /// </summary>
        [Parameter(ParameterSetName = "Default", Mandatory = false)]
        [Parameter(ParameterSetName = "ById", Mandatory = false)]
        public uint TimeoutSeconds { get; set; }

        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                StartVm(VmId);
            }
            else
            {
                StartVm(InputObject);
            }
        }

        private void StartVm(IEnumerable<PSObject> inputObject)
        {
            // An object without a "VM ID" property, or with a null value in it, gives null and is
            // dropped by the Where. The query is lazy, so it runs inside the loop after the
            // service has been opened.
            IEnumerable<string> vmIds = inputObject.Select(o =>
            {
                var member = o.Properties["VM ID"];
                object memberValue = member?.Value;
                return memberValue?.ToString();
            })
            .Where(id=> id != null);

            StartVm(vmIds);
        }

        private void StartVm(IEnumerable<string> vmIds)
        {
            using (var service = new VsphereService(ServiceConfig, false))
            {
                // If one VM throws, the loop stops there. Earlier IDs have already been written,
                // and later ones are not started.
                foreach (var vmId in vmIds)
                {
                    StartVm(vmId, service);

                    // Output something to the console to show we're alive if we're starting lots of VMs
                    WriteObject(vmId);
                }
            }
        }

        private void StartVm(string vmId, IVsphereService service)
        {
            MoRef vmRef = MoRef.VmRef(vmId);
            MoRef datacenterRef = MoRef.DatacenterRef(DatacenterId);
            // Existence is checked before the start request, so an unknown ID fails in that call.
            service.Vm.VerifyVmExists(vmRef);
            service.Datacenter.StartVm(vmRef, datacenterRef, StartVmOptions);

            if (WaitForVmState == "Do Not Wait")
            {
                return;
            }

            var result = VmWaiter.WaitForVm(vmId, WaitForVmState, (int)TimeoutSeconds, service);
            if (result.TimedOut)
            {
                // A timeout raises an error, which also ends the loop for any remaining VMs.
                throw ExceptionFactory.OperationTimedOut("Start VM");
            }
        }

        /// <summary>
        /// Rebuilt on each read, which means once per VM. ReserveResources is always added as
        /// "true" or "false" in lower case, while OverrideAutomationLevel is added only when it is
        /// non-empty.
        /// </summary>
        private StartVmOptions StartVmOptions
        {
            get
            {
                var startVmOptions = new StartVmOptions();

                if (OverrideAutomationLevel.IsNotNullOrEmpty())
                {
                    startVmOptions.Add("OverrideAutomationLevel", OverrideAutomationLevel);
                }

                startVmOptions.Add("ReserveResources", ReserveResources.ToString().ToLower());

                return startVmOptions;
            }
        }
    }
}
