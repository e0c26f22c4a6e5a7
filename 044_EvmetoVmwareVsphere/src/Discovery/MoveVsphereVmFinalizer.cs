/*
 * Turns the choices made in MoveVsphereVmDesigner into a command on the "ById" parameter set.
 * FinalizeActivity first passes the four user parameters through under the same names. It then
 * reads the discovery properties and converts them into vSphere object ids. Folder, resource pool
 * and datastore ids go through the base helper SetParameterIfNotSet with a deferred lookup. The
 * host id has its own rule and is set only for a cluster-and-host pair. Each lookup returns the
 * Mor of the object the provider finds, or null when a required name is empty.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class MoveVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public MoveVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider) :
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // Every mapping below is applied to the builder returned for the "ById" set.
            ICommandActivityBuilder activity = Context.UseParameterSet("ById");
            SetParameters(activity);
            SetDiscoveryParameters(activity);
        }

        private static void SetParameters(ICommandActivityBuilder command)
        {
            command.SetParameter("Connection").ToParameter("Connection")
                    .SetParameter("VmId").ToParameter("VmId")
                    .SetParameter("DiskProvision").ToParameter("DiskProvision")
                    .SetParameter("DiskDriveKey").ToParameter("DiskDriveKey");
        }

        private void SetDiscoveryParameters(ICommandActivityBuilder command)
        {
            // Values are read once here and shared by all four Set calls. The Find methods check
            // each one for null or empty before using it.
            string datacenter = GetPropertyValue("Datacenter");
            string folder = GetPropertyValue("Folder");
            string cluster = GetPropertyValue("Cluster");
            string host = GetPropertyValue("Host");
            string resPool = GetPropertyValue("Resource Pool");
            string datastore = GetPropertyValue("Datastore");

            SetFolderId(command, datacenter, folder);
            SetResPoolId(command, datacenter, cluster, host, resPool);
            SetDatastoreId(command, datacenter, cluster, host, datastore);
            SetHostId(command, datacenter, cluster, host);
        }

        private void SetFolderId(ICommandActivityBuilder command, string datacenter, string folder)
        {
            // Because the lookup is wrapped in a lambda, the provider query runs only if the
            // helper invokes it.
            SetParameterIfNotSet(command, "FolderId", () => FindFolderId(datacenter, folder));
        }

        private void SetResPoolId(ICommandActivityBuilder command, string datacenter, string cluster, string host, string resPool)
        {
            SetParameterIfNotSet(command, "ResourcePoolId", () => FindResPoolId(datacenter, cluster, host, resPool));
        }

        private void SetDatastoreId(ICommandActivityBuilder command, string datacenter, string cluster, string host, string datastore)
        {
            SetParameterIfNotSet(command, "DatastoreId", () => FindDatastoreId(datacenter, cluster, host, datastore));
        }

        private void SetHostId(ICommandActivityBuilder command, string datacenter, string cluster, string host)
        {
            // A HostId the user supplied wins and is passed through as a parameter. A lookup
            // happens only when it is absent.
            if (Context.IsParameterSet("HostId"))
            {
                command.SetParameter("HostId").ToParameter("HostId");
                return;
            }

            // Requires both names. For example, cluster "" with host "esx01" returns here and
            // leaves HostId unset, even though FindHostId would accept that pair.
            if (!IsClusterHost(cluster, host))
            {
                return;
            }

            string hostId = FindHostId(datacenter, cluster, host);

            // An empty lookup result leaves HostId unset instead of passing an empty constant.
            if (hostId.IsNullOrEmpty())
            {
                return;
            }

            command.SetParameter("HostId").ToConstantValue(hostId);
        }

        private static bool IsClusterHost(string cluster, string host)
        {
            return !cluster.IsNullOrEmpty() && !host.IsNullOrEmpty();
        }

        private string FindFolderId(string datacenter, string folder)
        {
            if (datacenter.IsNullOrEmpty() || folder.IsNullOrEmpty())
            {
                return null;
            }

            return Provider.GetVmFolder(datacenter, folder).Mor;
        }

        private string FindHostId(string datacenter, string cluster, string host)
        {
            // Rejects a missing datacenter or a call with neither cluster nor host. When called
            // from SetHostId, both are already non-empty, so only the datacenter check can stop
            // it.
            if (datacenter.IsNullOrEmpty() ||
                (cluster.IsNullOrEmpty() && host.IsNullOrEmpty()))
            {
                return null;
            }

            return Provider.GetHost(datacenter, cluster, host).Mor;
        }

        private string FindResPoolId(string datacenter, string cluster, string host, string resPool)
        {
            // Either cluster or host is enough to scope the search. For example, datacenter "DC1",
            // cluster "", host "esx01", pool "Pool" passes this check and reaches GetResPool with
            // the empty cluster.
            if (datacenter.IsNullOrEmpty() ||
               (cluster.IsNullOrEmpty() && host.IsNullOrEmpty()) ||
                resPool.IsNullOrEmpty())
            {
                return null;
            }

            return Provider.GetResPool(datacenter, cluster, host, resPool).Mor;
        }

        private string FindDatastoreId(string datacenter, string cluster, string host, string datastore)
        {
            // Uses the same rule as FindResPoolId, with the datastore name in place of the pool.
            if (datacenter.IsNullOrEmpty() ||
               (cluster.IsNullOrEmpty() && host.IsNullOrEmpty()) ||
                datastore.IsNullOrEmpty())
            {
                return null;
            }

            return Provider.GetDatastore(datacenter, cluster, host, datastore).Mor;
        }
    }
}
