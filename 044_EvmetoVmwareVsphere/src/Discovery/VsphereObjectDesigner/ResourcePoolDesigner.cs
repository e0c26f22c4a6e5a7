/*
 * Adds an optional Resource Pool discovery scoped to a cluster or host within a datacenter. When
 * no pool is selected, it adds a ResourcePoolId parameter instead.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class ResourcePoolDesigner : VsphereObjectDesigner
    {
        public ResourcePoolDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public void DesignWithOptionalParam(string datacenter, string cluster, string host)
        {
            DesignResPool(datacenter, cluster, host, false);
        }

        public void DesignWithMandatoryParam(string datacenter, string cluster, string host)
        {
            DesignResPool(datacenter, cluster, host, true);
        }

        /// <summary>
        /// Adds the parameter whenever discovery returns null or empty, including when discovery
        /// was skipped because the scope was incomplete.
        /// </summary>
        private void DesignResPool(string datacenter, string cluster, string host, bool isMandatory)
        {
            var discoveredValue = DesignResPoolDiscovery(datacenter, cluster, host);
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return;
            }

            DesignResPoolParam(isMandatory);
        }

        /// <summary>
        /// Needs a datacenter and at least one of cluster or host; otherwise it returns null and
        /// adds no discovery.
        /// </summary>
        private string DesignResPoolDiscovery(string datacenter, string cluster, string host)
        {
            if (datacenter.IsNullOrEmpty())
            {
                return null;
            }

            if (cluster.IsNullOrEmpty() && host.IsNullOrEmpty())
            {
                return null;
            }

            // Cluster wins when both are set. For example, cluster "C1" with host "H1" lists C1's
            // pools, and only an empty cluster falls back to the host's pools.
            var resPools = cluster.IsNotNullOrEmpty()
                ? Provider.ListResPoolsForCluster(datacenter, cluster)
                : Provider.ListResPoolsForHost(datacenter, host);

            // Related discovery names for the lookup, ordered Host, Cluster, Datacenter, the same
            // order the datastore designer uses.
            var priority = new List<string>
            {
                "Host",
                "Cluster",
                "Datacenter"
            };

            var selection = Context.GetSelection("Resource Pool", priority);

            Context
                .AddDiscovery("Resource Pool")
                .WithOptions(resPools)
                .WithValue(selection)
                .IsOptional();

            return selection;
        }

        private void DesignResPoolParam(bool isMandatory)
        {
            Context.AddParameter("ResourcePoolId")
                .WithDisplayName("Resource Pool ID")
                .WithDataType(typeof(string))
                .IsMandatory(isMandatory);
        }
    }
}
