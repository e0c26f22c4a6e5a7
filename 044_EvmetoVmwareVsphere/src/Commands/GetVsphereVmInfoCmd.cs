/*
 * Returns one information object per virtual machine: either its status or its guest information,
 * as chosen by VmInfoType. VM ids come from VmId or from the "VM ID" property of piped objects.
 * Both paths meet in GetById, which rejects any unknown info type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Exceptions;
using Service = Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsCommon.Get, "VsphereVmInfo",
        DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetVsphereVmInfoCmd : VsphereCmdBase
    {
        #region Parameters

        [Parameter(ParameterSetName = "Default",
            Mandatory = true,
            ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        [Parameter(ParameterSetName = "ById",
            Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string[] VmId { get; set; }

        /// <summary>
        /// VmInfoType carries no set name, so it is required in both the "Default" and "ById" sets.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string VmInfoType { get; set; }
        #endregion

        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                GetById(VmId);
            }
            else
            {
                GetByInputObject(InputObject);
            }
        }

        private void GetByInputObject(IEnumerable<PSObject> inputObject)
        {
            // Piped objects lacking a "VM ID" value are skipped without error. The ids are
            // produced lazily as GetById's fetch consumes them.
            var ids = inputObject.Select(o =>
            {
                var prop = o.Properties["VM ID"];
                return prop?.Value?.ToString();
            }).Where(id => id != null);

            GetById(ids);
        }

        private void GetById(IEnumerable<string> vmIds)
        {
            // The match is exact and case-sensitive. Unlike the device cmdlet, an unmatched value
            // such as "vm status" throws InvalidOption, and it does so before any id is read or
            // any service is opened.
            switch (VmInfoType)
            {
                case "VM Status":
                    GetVmStatus(vmIds);
                    break;
                case "VM Guest Info":
                    GetVmGuestInfo(vmIds);
                    break;
                default:
                    throw ExceptionFactory.InvalidOption(nameof(VmInfoType), VmInfoType);
            }
        }
        private void GetVmStatus(IEnumerable<string> vmIds)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                foreach (var id in vmIds)
                {
                    var moRef = MoRef.VmRef(id);
                    var status = service.Vm.GetVmStatus(moRef);

                    // Exactly one object is written per VM id, unlike the list-returning device
                    // and snapshot queries.
                    WriteObject(ToPsObject(status));
                }
            }
        }

        private void GetVmGuestInfo(IEnumerable<string> vmIds)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                foreach (var id in vmIds)
                {
                    var moRef = MoRef.VmRef(id);
                    var info = service.Vm.GetVmGuestInfo(moRef);

                    // Guest info is written through its own field list, VmGuestInfo, in the
                    // ToPsObject overload below.
                    WriteObject(ToPsObject(info));
                }
            }
        }

        private static PSObject ToPsObject(IVsphereVmStatus status)
        {
            return ToPsObject(status, vSphereObject.VmStatus.Fields);
        }

        private static PSObject ToPsObject(IVsphereGuestInfo info)
        {
            return ToPsObject(info, vSphereObject.VmGuestInfo.Fields);
        }
    }
}
