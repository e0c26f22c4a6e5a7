/*
 * Adds an optional Datastore discovery scoped to a cluster or host within a datacenter, using
 * values the caller passes in. Whenever no datastore ends up selected, it adds a DatastoreId
 * parameter instead.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Extensions;
using VsphereProviderType = Evmeto.Vmware.Vsphere.Discovery.VsphereProvider.IVsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner
{
    public class DatastoreDesigner : VsphereObjectDesigner
    {
        public DatastoreDesigner(IDesignContext context, VsphereProviderType provider)
            : base(context, provider)
        {
        }

        public void DesignWithOptionalParam(string datacenter, string cluster, string host)
        {
            DesignDatastore(datacenter, cluster, host, false);
        }

        public void DesignWithMandatoryParam(string datacenter, string cluster, string host)
        {
            DesignDatastore(datacenter, cluster, host, true);
        }

        /// <summary>
        /// The parameter is added whenever discovery returns null or empty, including when
        /// discovery was skipped for lack of scope.
        /// </summary>
        private void DesignDatastore(string datacenter, string cluster, string host, bool isMandatory)
        {
            var discoveredValue = DesignDatastoreDiscovery(datacenter, cluster, host);
            if (discoveredValue.IsNotNullOrEmpty())
            {
                return;
            }

            DesignDatastoreParam(isMandatory);
        }

        /// <summary>
        /// Needs a datacenter and at least one of cluster or host; otherwise it returns null
        /// without adding a discovery.
        /// </summary>
        private string DesignDatastoreDiscovery(string datacenter, string cluster, string host)
        {
            if (datacenter.IsNullOrEmpty())
            {
                return null;
            }

            if (cluster.IsNullOrEmpty() && host.IsNullOrEmpty())
            {
                return null;
            }

            // Cluster takes precedence. With cluster "C1" and host "H1" both set, the list comes
            // from C1 and the host is ignored; only an empty cluster falls back to the host.
            var datastores = cluster.IsNotNullOrEmpty()
                ? Provider.ListDatastoresForCluster(datacenter, cluster)
                : Provider.ListDatastoresForHost(datacenter, host);

            // Related discovery names passed to GetSelection, listed from the narrowest scope to
            // the widest.
            var priority = new List<string>
            {
                "Host",
                "Cluster",
                "Datacenter"
            };

            var selection = Context.GetSelection("Datastore", priority);

            Context
                .AddDiscovery("Datastore")
                .WithOptions(datastores)
                .WithValue(selection)
                .IsOptional();

            return selection;
        }

        private void DesignDatastoreParam(bool isMandatory)
        {
            Context.AddParameter("DatastoreId").WithDisplayName("Datastore ID").WithDataType(typeof(string)).IsMandatory(isMandatory);
        }
    }
}
