/*
 * Looks up vSphere resource pools for a GetVsphereObjectCmd and writes them to that command's
 * output as PSObjects shaped by vSphereObject.ResourcePool.Fields. Given ResourcePoolId values,
 * each pool is fetched by reference. Otherwise the parent's Filters and ExcludeVirtualApp switch
 * drive one GetResPools query. Each path holds its own VsphereService for the duration of the
 * call.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Common;

namespace Evmeto.Vmware.Vsphere.Commands
{
    internal class GetVsphereResourcePoolCmd : VsphereCmdBase
    {
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereResourcePoolCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;
            // Copies the parent's Connection onto this helper before any service is opened.
            Connection = cmd.Connection;
        }

        public void Process()
        {
            ProcessCmd();
        }

        protected override void ProcessCmd()
        {
            if (!_cmd.ResourcePoolId.IsNullOrEmpty())
            {
                GetResourcePool(_cmd.ResourcePoolId);
            }
            else
            {
                // ExcludeVirtualApp reaches only this filtered path; lookups by id never pass it
                // on.
                GetResourcePools(_cmd.Filters, _cmd.ExcludeVirtualApp);
            }
        }

        private void GetResourcePool(string[] resPoolIds)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string s in resPoolIds)
                {
                    MoRef resPoolRef = MoRef.ResPoolRef(s);

                    IVsphereResPool obj = svc.ResPool.GetResPool(resPoolRef);
                    // A failing lookup ends the loop, and pools already written remain in the
                    // output.
                    _cmd.WriteObject(ToPsObject(obj));
                }
            }
        }

        private void GetResourcePools(PSObject[] filters, SwitchParameter excludeVirtualApp)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                NameValueCollection vsphereFilters = BuildVsphereFilters(filters);
                var vms = svc.ResPool.GetResPools(vsphereFilters, excludeVirtualApp);
                // The whole sequence is enumerated and written here, inside the using block,
                // before the service is disposed.
                _cmd.WriteObject(vms.Select(ToPsObject), true);
            }
        }

        private static PSObject ToPsObject(IVsphereResPool datastore)
        {
            return ToPsObject(datastore, vSphereObject.ResourcePool.Fields);
        }

        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            return new VsphereFilterBuilder(vSphereObject.ResourcePool.Fields, filters).Build();
        }
    }
}
