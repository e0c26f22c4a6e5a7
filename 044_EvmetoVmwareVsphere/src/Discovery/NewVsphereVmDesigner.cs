/*
 * Builds the design-time form for creating a vSphere VM from a template. DesignActivity lays out
 * discovery pickers, then user parameters, then one string output. Discovery runs two chains. A
 * template datacenter scopes only the template picker. A target datacenter scopes the folder,
 * cluster and host pickers, and cluster and host in turn scope resource pool and datastore.
 * Template, folder, resource pool and datastore use their mandatory variants here, while host
 * stays optional.
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereObjectDesigner;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class NewVsphereVmDesigner : VsphereActivityDesigner
    {
        private static readonly System.Collections.Generic.IList<string> ProvisionOptions = Strings.DiskProvisionOptions.List;

        public NewVsphereVmDesigner(IDesignContext context, IVsphereProvider provider) : base(context, provider)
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
            // Picked separately from the target datacenter below, so the template can come from a
            // different datacenter than the one the VM is placed in.
            string templateDatacenter = DesignDatacenter("Template Datacenter");
            DesignTemplate(templateDatacenter);

            // The finalizer reads "Template Datacenter" and "Datacenter" back by these exact
            // names.
            string datacenter = DesignDatacenter("Datacenter");
            DesignFolder(datacenter);
            string cluster = DesignCluster(datacenter);
            string host = DesignHost(datacenter, cluster);

            DesignResPool(datacenter, cluster, host);
            DesignDatastore(datacenter, cluster, host);
        }

        private void DesignParameters()
        {
            Context.AddParameter("Connection")
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory();

            // Connection and Name are mandatory. NewVsphereVmFinalizer maps all four of these
            // names onto the command by the same names.
            Context.AddParameter("Name")
                   .WithDataType(typeof(string))
                   .IsMandatory();

            Context.AddParameter("CustomSpec")
                   .WithDisplayName("Customization Spec")
                   .WithDataType(typeof(string))
                   .WithOptions(Provider.ListCustomSpecs());

            Context.AddParameter("DiskProvision")
                   .WithDisplayName("Disk Provision")
                   .WithDataType(typeof(string))
                   .WithOptions(ProvisionOptions);
        }

        private string DesignDatacenter(string name)
        {
            DatacenterDesigner designer = new DatacenterDesigner(Context, Provider);
            return designer.Design(name);
        }

        private void DesignTemplate(string datacenter)
        {
            TemplateDesigner designer = new TemplateDesigner(Context, Provider);
            designer.DesignWithMandatoryParam(datacenter);
        }

        private void DesignFolder(string datacenter)
        {
            FolderDesigner designer = new FolderDesigner(Context, Provider);
            designer.DesignMandatory(datacenter);
        }

        private string DesignCluster(string datacenter)
        {
            ClusterDesigner designer = new ClusterDesigner(Context, Provider);
            return designer.Design(datacenter);
        }

        private string DesignHost(string datacenter, string cluster)
        {
            HostDesigner designer = new HostDesigner(Context, Provider);
            // Host is the only target-side picker this designer leaves optional.
            return designer.DesignWithOptionalParam(datacenter, cluster);
        }

        private void DesignResPool(string datacenter, string cluster, string host)
        {
            ResourcePoolDesigner designer = new ResourcePoolDesigner(Context, Provider);
            // Receives cluster and host together, so either one can narrow the pool choices.
            designer.DesignWithMandatoryParam(datacenter, cluster, host);
        }

        private void DesignDatastore(string datacenter, string cluster, string host)
        {
            DatastoreDesigner designer = new DatastoreDesigner(Context, Provider);
            designer.DesignWithMandatoryParam(datacenter, cluster, host);
        }

        private void DesignOutputs()
        {
            Context.AddOutputType(typeof(string));
        }
    }
}
