/*
 * Adds an optional Host discovery for a datacenter, narrowed to a cluster when one is given, and
 * returns the selected host so the caller can pass it on. When nothing is selected, it adds a
 * HostId parameter and returns null.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class HostDesigner : VsphereObjectDesigner
    {
        public HostDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public string DesignWithOptionalParam(string datacenter, string cluster)
        {
            return DesignHost(datacenter, cluster, false);
        }

        public string DesignWithMandatoryParam(string datacenter, string cluster)
        {
            return DesignHost(datacenter, cluster, true);
        }

        /// <summary>
        /// A non-empty selection is returned unchanged. Otherwise the parameter is added and null
        /// is returned, so an empty-string selection also comes back as null.
        /// </summary>
        private string DesignHost(string datacenter, string cluster, bool isMandatory)
        {
            var discoveredValue = DesignHostDiscovery(datacenter, cluster);
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return discoveredValue;
            }

            DesignHostParam(isMandatory);
            return null;
        }

        private string DesignHostDiscovery(string datacenter, string cluster)
        {
            // Without a datacenter no host list is fetched, no discovery is added, and the
            // parameter follows.
            if (datacenter.IsNullOrEmpty())
            {
                return null;
            }

            // Both branches call ListHosts; an empty cluster string is passed as null, so the
            // provider receives either a cluster name or null.
            var hosts = cluster.IsNotNullOrEmpty()
                ? Provider.ListHosts(datacenter, cluster)
                : Provider.ListHosts(datacenter, null);

            // Related discovery names for the lookup, cluster before datacenter.
            var priority = new List<string>
            {
                "Cluster",
                "Datacenter"
            };

            var selection = Context.GetSelection("Host", priority);

            Context
                .AddDiscovery("Host")
                .WithOptions(hosts)
                .WithValue(selection)
                .IsOptional();

            return selection;
        }

        private void DesignHostParam(bool isMandatory)
        {
            Context.AddParameter("HostId")
                .WithDisplayName("Host ID")
                .WithDataType(typeof(string))
                .IsMandatory(isMandatory);
        }
    }
}
