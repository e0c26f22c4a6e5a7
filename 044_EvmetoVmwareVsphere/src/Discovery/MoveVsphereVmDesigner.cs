/*
 * Builds the design-time form for moving a vSphere VM. DesignActivity lays out cascading discovery
 * pickers first, then the user-entered parameters, then declares one string output. In the
 * discovery chain, the datacenter value returned by the first picker scopes the folder, cluster
 * and host pickers. The cluster and host values then scope the resource pool and datastore
 * pickers. Every picker after the datacenter and cluster uses its optional-parameter variant.
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class MoveVsphereVmDesigner : VsphereActivityDesigner
    {
        /// <summary>
        /// Static, so it is read once when the type is initialised and shared by all instances as
        /// the fixed choice list for DiskProvision.
        /// </summary>
        private static readonly System.Collections.Generic.IList<string> ProvisionOptions = Strings.DiskProvisionOptions.List;

        public MoveVsphereVmDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            DesignDiscovery();
            DesignParameters();
            DesignOutputs();
        }

        private void DesignDiscovery()
        {
            // The finalizer reads this value back with GetPropertyValue("Datacenter"), so both
            // strings must stay identical.
            string datacenter = DesignDatacenter("Datacenter");
            DesignFolder(datacenter);
            // These calls must keep this order, because each picker is scoped by values returned
            // from the ones before it.
            string cluster = DesignCluster(datacenter);
            string host = DesignHost(datacenter, cluster);

            DesignResPool(datacenter, cluster, host);
            DesignDatastore(datacenter, cluster, host);
        }

        private void DesignParameters()
        {
            // These four names must match the ones MoveVsphereVmFinalizer maps onto the command.
            // Connection and VmId are mandatory, while DiskProvision and DiskDriveKey may be left
            // empty.
            Context.AddParameter("Connection")
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory();

            Context.AddParameter("VmId")
                   .WithDisplayName("VM ID")
                   .WithDataType(typeof(string))
                   .IsMandatory();

            Context.AddParameter("DiskProvision")
                   .WithDisplayName("Disk Provision")
                   .WithDataType(typeof(string))
                   .WithOptions(ProvisionOptions);

            Context.AddParameter("DiskDriveKey")
                   .WithDisplayName("Disk Drive Key")
                   .WithDataType(typeof(string));
        }

        private string DesignDatacenter(string name)
        {
            DatacenterDesigner designer = new DatacenterDesigner(Context, Provider);
            return designer.Design(name);
        }

        private void DesignFolder(string datacenter)
        {
            FolderDesigner designer = new FolderDesigner(Context, Provider);
            designer.DesignWithOptionalParam(datacenter);
        }

        private string DesignCluster(string datacenter)
        {
            ClusterDesigner designer = new ClusterDesigner(Context, Provider);
            return designer.Design(datacenter);
        }

        private string DesignHost(string datacenter, string cluster)
        {
            HostDesigner designer = new HostDesigner(Context, Provider);
            return designer.DesignWithOptionalParam(datacenter, cluster);
        }

        private void DesignResPool(string datacenter, string cluster, string host)
        {
            ResourcePoolDesigner designer = new ResourcePoolDesigner(Context, Provider);
            // Resource pool and datastore receive cluster and host together, so either one can
            // narrow their choices.
            designer.DesignWithOptionalParam(datacenter, cluster, host);
        }

        private void DesignDatastore(string datacenter, string cluster, string host)
        {
            DatastoreDesigner designer = new DatastoreDesigner(Context, Provider);
            designer.DesignWithOptionalParam(datacenter, cluster, host);
        }

        private void DesignOutputs()
        {
            Context.AddOutputType(typeof(string));
        }
    }
}
