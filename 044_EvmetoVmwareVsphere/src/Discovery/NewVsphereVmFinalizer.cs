/*
 * Turns the choices made in NewVsphereVmDesigner into a command on the "Default" parameter set.
 * FinalizeActivity passes the four user parameters through under the same names. It then reads
 * eight discovery properties and resolves them into vSphere object ids. Template, folder, resource
 * pool and datastore ids go through the base helper SetParameterIfNotSet with deferred lookups.
 * The host id is passed through when the user supplied it, or otherwise derived only for a
 * cluster-and-host pair. Every Find method returns the Mor of the provider's object, or null when
 * a required name is empty.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class NewVsphereVmFinalizer : VsphereActivityFinalizer
    {
        public NewVsphereVmFinalizer(IFinalizeContext context, IVsphereProvider provider) :
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // Unlike the move finalizer's "ById", these mappings target the "Default" set.
            ICommandActivityBuilder activity = Context.UseParameterSet("Default");
            SetParameters(activity);
            SetDiscoveryParameters(activity);
        }

        private static void SetParameters(ICommandActivityBuilder command)
        {
            command.SetParameter("Connection").ToParameter("Connection")
                    .SetParameter("Name").ToParameter("Name")
                    .SetParameter("CustomSpec").ToParameter("CustomSpec")
                    .SetParameter("DiskProvision").ToParameter("DiskProvision");
        }

        private void SetDiscoveryParameters(ICommandActivityBuilder command)
        {
            // The template is resolved against its own datacenter, while folder, pool, datastore
            // and host all use the target datacenter read two lines below.
            string templateDatacenter = GetPropertyValue("Template Datacenter");
            string template = GetPropertyValue("Template");
            string datacenter = GetPropertyValue("Datacenter");
            string folder = GetPropertyValue("Folder");
            string cluster = GetPropertyValue("Cluster");
            string host = GetPropertyValue("Host");
            string resPool = GetPropertyValue("Resource Pool");
            string datastore = GetPropertyValue("Datastore");

            // HostId is handled last, by its own rule rather than SetParameterIfNotSet.
            SetTemplateId(command, templateDatacenter, template);
            SetFolderId(command, datacenter, folder);
            SetResPoolId(command, datacenter, cluster, host, resPool);
            SetDatastoreId(command, datacenter, cluster, host, datastore);
            SetHostId(command, datacenter, cluster, host);
        }

        private void SetTemplateId(ICommandActivityBuilder command, string datacenter, string template)
        {
            // The lambda defers the provider query, so it runs only if the helper invokes it.
            SetParameterIfNotSet(command, "TemplateId", () => FindTemplateId(datacenter, template));
        }

        private void SetFolderId(ICommandActivityBuilder command, string datacenter, string folder)
        {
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
            // A HostId the user supplied is passed through as a parameter, and no lookup happens.
            if (Context.IsParameterSet("HostId"))
            {
                command.SetParameter("HostId").ToParameter("HostId");
                return;
            }

            // Both cluster and host must be chosen. For example, cluster "Prod" with host ""
            // returns here and leaves HostId unset.
            if (!IsClusterHost(cluster, host))
            {
                return;
            }

            string hostId = FindHostId(datacenter, cluster, host);

            // A null or empty lookup result leaves HostId unset rather than set to an empty
            // constant.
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

        private string FindTemplateId(string datacenter, string template)
        {
            // Needs only the template's own datacenter and name, and does not depend on cluster or
            // host.
            if (datacenter.IsNullOrEmpty() || template.IsNullOrEmpty())
            {
                return null;
            }

            return Provider.GetTemplate(datacenter, template).Mor;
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
            // From SetHostId, cluster and host are both non-empty already, so only a missing
            // datacenter returns null there.
            if (datacenter.IsNullOrEmpty() ||
                (cluster.IsNullOrEmpty() && host.IsNullOrEmpty()))
            {
                return null;
            }

            return Provider.GetHost(datacenter, cluster, host).Mor;
        }

        private string FindResPoolId(string datacenter, string cluster, string host, string resPool)
        {
            // One of cluster or host is enough. For example, datacenter "DC1", cluster "Prod",
            // host "", pool "Pool" passes and reaches GetResPool with the empty host.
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
