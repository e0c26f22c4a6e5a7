/*
 * Looks up vSphere datacenters for a GetVsphereObjectCmd and writes them to that command's output
 * as PSObjects. The parent supplies the inputs: its DatacenterId values when present, otherwise
 * its Filters, which become a NameValueCollection for one filtered query. Each path opens its own
 * VsphereService and disposes it when the path finishes. Every datacenter is converted using the
 * field list in vSphereObject.Datacenter.Fields.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common;

namespace Evmeto.Vmware.Vsphere.Commands
{
    internal class GetVsphereDatacenterCmd : VsphereCmdBase
    {
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereDatacenterCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;
            // Copies the parent's Connection onto this helper before any service is opened.
            Connection = cmd.Connection;
        }

        /// <summary>
        /// Public entry point, because ProcessCmd is protected and code outside the class hierarchy
        /// cannot call it.
        /// </summary>
        public void Process()
        {
            ProcessCmd();
        }

        protected override void ProcessCmd()
        {
            if (!_cmd.DatacenterId.IsNullOrEmpty())
            {
                GetDatacenter(_cmd.DatacenterId);
            }
            else
            {
                GetDatacenter(_cmd.Filters);
            }
        }

        private void GetDatacenter(string[] datacenterIds)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string s in datacenterIds)
                {
                    MoRef datacenterRef = MoRef.DatacenterRef(s);

                    IVsphereDatacenter obj = svc.Datacenter.GetDatacenter(datacenterRef);
                    // A failing lookup throws out of the loop, so datacenters already written stay
                    // in the output and the remaining ids are not queried.
                    _cmd.WriteObject(ToPsObject(obj));
                }
            }
        }

        private void GetDatacenter(PSObject[] filters)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                NameValueCollection vsphereFilters = BuildVsphereFilters(filters);
                var vms = svc.Datacenter.GetDatacenters(vsphereFilters);
                _cmd.WriteObject(vms.Select(ToPsObject), true);
            }
        }

        private static PSObject ToPsObject(IVsphereDatacenter datacenter)
        {
            return ToPsObject(datacenter, vSphereObject.Datacenter.Fields);
        }

        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            return new VsphereFilterBuilder(vSphereObject.Datacenter.Fields, filters).Build();
        }
    }
}
