/*
 * Queries vSphere networks for a GetVsphereObjectCmd and emits them through that command as
 * PSObjects built from vSphereObject.Network.Fields. NetworkId values, when present, are each
 * fetched directly; otherwise the parent's Filters are converted for a single GetNetworks call.
 * Each path creates a VsphereService and disposes it at the end of that path.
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
    internal class GetVsphereNetworkCmd : VsphereCmdBase
    {
        private readonly GetVsphereObjectCmd _cmd;

        public GetVsphereNetworkCmd(GetVsphereObjectCmd cmd)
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
            // Ids take precedence. Filters are used only when the extension check reports
            // NetworkId as null or empty.
            if (!_cmd.NetworkId.IsNullOrEmpty())
            {
                GetNetwork(_cmd.NetworkId);
            }
            else
            {
                GetNetwork(_cmd.Filters);
            }
        }

        private void GetNetwork(string[] networkIds)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                foreach (string s in networkIds)
                {
                    // The id goes to MoRef.FromStr as given, unlike the typed reference factories
                    // that the other object helpers here use.
                    MoRef networkRef = MoRef.FromStr(s);
                    IVsphereNetwork network = svc.Network.GetNetwork(networkRef);
                    _cmd.WriteObject(ToPsObject(network));
                }
            }
        }

        private void GetNetwork(PSObject[] filters)
        {
            using (VsphereService svc = new VsphereService(ServiceConfig))
            {
                NameValueCollection vsphereFilters = BuildVsphereFilters(filters);
                var networks = svc.Network.GetNetworks(vsphereFilters);
                // Enumeration happens inside this call, so every network is converted before the
                // service is disposed.
                _cmd.WriteObject(networks.Select(ToPsObject), true);
            }
        }

        private static PSObject ToPsObject(IVsphereNetwork network)
        {
            return ToPsObject(network, vSphereObject.Network.Fields);
        }

        private static NameValueCollection BuildVsphereFilters(PSObject[] filters)
        {
            return new VsphereFilterBuilder(vSphereObject.Network.Fields, filters).Build();
        }
    }
}
