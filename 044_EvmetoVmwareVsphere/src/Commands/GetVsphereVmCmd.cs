/*
 * Fetches virtual machines for the object cmdlet when ObjectType is "VM". It works either by
 * explicit ids or by a filter query built from the parent's Filters, and it writes each VM as a
 * PSObject through the parent.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Service = Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.Vmware.Vsphere.Commands
{
    class GetVsphereVmCmd : VsphereCmdBase
    {
        /// <summary>
        /// The parent supplies the VmId and Filters inputs and receives all output. This helper has
        /// no parameters of its own.
        /// </summary>
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereVmCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;
            // Copying the parent's Connection lets this helper's ServiceConfig build its service
            // from the same connection the cmdlet was given.
            Connection = cmd.Connection;
        }
        /// <summary>
        /// Exposes the protected ProcessCmd so the parent can run this helper directly.
        /// </summary>
        public void Process()
        {
            ProcessCmd();
        }


        protected override void ProcessCmd()
        {
            // A non-empty VmId takes precedence, and Filters is then ignored entirely. A null or
            // empty VmId falls through to the filter query, even when Filters is itself null or
            // empty.
            if (!_cmd.VmId.IsNullOrEmpty())
            {
                GetVm(_cmd.VmId);
            }
            else
            {
                GetVms(_cmd.Filters);
            }
        }

        private void GetVm(IEnumerable<string> vmIds)
        {
            // One service serves every id, and each VM is written as soon as it is fetched, so
            // output streams one VM at a time.
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                foreach (var id in vmIds)
                {
                    var vm = service.Vm.GetVm(MoRef.VmRef(id));
                    _cmd.WriteObject(ToPsObject(vm));
                }
            }
        }

        private void GetVms(System.Management.Automation.PSObject[] filters)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                // The PowerShell filter objects are translated into a name/value collection
                // checked against the VM field list.
                var filtersDict = BuildVsphereFilters(filters);

                var vms = service.Vm.GetVms(filtersDict);
                // The Select projection is lazy, so it runs while WriteObject enumerates it inside
                // the using block, before the service is disposed. enumerateCollection writes each
                // VM as its own pipeline object.
                _cmd.WriteObject(vms.Select(ToPsObject), enumerateCollection: true);
            }
        }

        private static System.Management.Automation.PSObject ToPsObject(IVsphereVm vm)
        {
            // Shapes the VM into a PSObject using the VM field list through the base-class
            // overload.
            return ToPsObject(vm, Common.vSphereObject.Vm.Fields);

        }

        private static System.Collections.Specialized.NameValueCollection BuildVsphereFilters(System.Management.Automation.PSObject[] filters)
        {
            var psFilterBuilder = new VsphereFilterBuilder(Common.vSphereObject.Vm.Fields, filters);
            return psFilterBuilder.Build();
        }
    }
}
