/*
 * Retrieves vSphere hosts for a GetVsphereObjectCmd and writes them to that command's pipeline as
 * PSObjects whose properties come from Common.vSphereObject.Host.Fields. Explicit HostId values,
 * when present, are resolved one at a time. Without them, the parent's Filters become a name/value
 * filter set for one GetHosts query. Output always goes through the parent's WriteObject rather
 * than this instance's.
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
    /// <summary>
    /// <para type="synopsis">Get Vsphere Hosts</para>
    /// <para type="description">Queries and outputs the hosts in Vsphere </para>
    /// <para type="link">Update-VsphereVm</para>
    /// </summary>
    public class GetVsphereHostCmd : VsphereCmdBase
    {
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereHostCmd(GetVsphereObjectCmd cmd)
        {
            _cmd = cmd;
            // Copies the parent's Connection onto this helper before any service is opened.
            Connection = cmd.Connection;
        }

        public void Process()
        {
            // Public wrapper, so code outside the class hierarchy can run the protected
            // ProcessCmd.
            ProcessCmd();
        }

        protected override void ProcessCmd()
        {
            if (!_cmd.HostId.IsNullOrEmpty())
            {
                GetHost(_cmd.HostId);
            }
            else
            {
                GetHosts(_cmd.Filters);
            }
        }

        private void GetHost(string[] hostIds)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string s in hostIds)
                {
                    // Each raw id string is wrapped as a host reference before the lookup.
                    MoRef obj = MoRef.HostRef(s);
                    IVsphereHost host = svc.Host.GetHost(obj);
                    _cmd.WriteObject(ToPsObject(host));
                }
            }
        }

        private void GetHosts(PSObject[] filters)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                NameValueCollection vsphereFilters = BuildVsphereFilters(filters);
                var vms = svc.Host.GetHosts(vsphereFilters);
                _cmd.WriteObject(vms.Select(ToPsObject), true);
            }
        }

        private static PSObject ToPsObject(IVsphereHost host)
        {
            return ToPsObject(host, Common.vSphereObject.Host.Fields);
        }

        /// <summary>
        /// Filters are translated against the host field list, the same list that shapes the output
        /// objects.
        /// </summary>
        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            return new VsphereFilterBuilder(Common.vSphereObject.Host.Fields, filters).Build();
        }
    }
}
