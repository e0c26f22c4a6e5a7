/*
 * Adds an optional Cluster discovery that lists the clusters of a given datacenter. It returns the
 * current selection, or null when no datacenter is known.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class ClusterDesigner : VsphereObjectDesigner
    {
        public ClusterDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public string Design(string datacenter)
        {
            // Without a datacenter there is nothing to list, so no discovery is added.
            if (datacenter.IsNullOrEmpty())
            {
                return null;
            }

            var clusters = Provider.ListClusters(datacenter);
            // The selection is read with "Datacenter" as the related discovery name.
            var selectedCluster = Context.GetSelection("Cluster", "Datacenter");

            Context
                .AddDiscovery("Cluster")
                .WithOptions(clusters)
                .WithValue(selectedCluster)
                .IsOptional();

            return selectedCluster;
        }
    }
}
