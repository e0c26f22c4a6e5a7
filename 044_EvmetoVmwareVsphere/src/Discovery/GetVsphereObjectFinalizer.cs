/*
 * Chooses the command parameter set for a get-object activity from its "Object Type" property.
 * Each of the nine object types maps Connection and passes its own label as a constant ObjectType.
 * It also maps the ID parameter named after the type, and turns the user's filters into a Filters
 * expression formatted by PowerShellFormatProvider. Compute resources, datastores and resource
 * pools each add one extra mapped parameter. Any other object type throws an ApplicationException
 * naming the bad option, instead of leaving the activity unconfigured.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using Evmeto.Vmware.Vsphere.Exceptions;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    public class GetVsphereObjectFinalizer : VsphereActivityFinalizer
    {
        public GetVsphereObjectFinalizer(IFinalizeContext context, IVsphereProvider provider)
                : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            string objType = GetPropertyValue("Object Type");
            switch (objType)
            {
                case "Cluster":
                    FinalizeCluster();
                    break;
                case "Compute Resource":
                    FinalizeComputeResource();
                    break;
                case "Datacenter":
                    FinalizeDatacenter();
                    break;
                case "Datastore":
                    FinalizeDatastore();
                    break;
                case "Folder":
                    FinalizeFolder();
                    break;
                case "Host":
                    FinalizeHost();
                    break;
                case "Network":
                    FinalizeNetwork();
                    break;
                case "Resource Pool":
                    FinalizeResPool();
                    break;
                case "VM":
                    FinalizeVm();
                    break;
                default:
                    // Example: an "Object Type" of "Pool" produces "Invalid Object Type option:
                    // Pool.".
                    throw ExceptionFactory.InvalidOption("Object Type", objType);
            }
        }

        private void FinalizeCluster()
        {
            // Set names follow the labels without spaces, as in ComputeResource and ResourcePool,
            // while the ObjectType constant keeps the spaced label.
            Context.UseParameterSet("Cluster")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Cluster")
                .SetParameter("ClusterId").ToParameter("ClusterId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeComputeResource()
        {

            Context.UseParameterSet("ComputeResource")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Compute Resource")
                .SetParameter("ComputeResourceId").ToParameter("ComputeResourceId")
                .SetParameter("ExcludeCluster").ToParameter("ExcludeCluster")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeDatacenter()
        {

            Context.UseParameterSet("Datacenter")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Datacenter")
                .SetParameter("DatacenterId").ToParameter("DatacenterId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeDatastore()
        {
            Context.UseParameterSet("Datastore")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Datastore")
                .SetParameter("DatastoreId").ToParameter("DatastoreId")
                .SetParameter("DatastoreComputeResourceId").ToParameter("DatastoreComputeResourceId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeFolder()
        {
            Context.UseParameterSet("Folder")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Folder")
                .SetParameter("FolderId").ToParameter("FolderId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeHost()
        {
            Context.UseParameterSet("Host")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Host")
                .SetParameter("HostId").ToParameter("HostId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeNetwork()
        {

            Context.UseParameterSet("Network")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Network")
                .SetParameter("NetworkId").ToParameter("NetworkId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeResPool()
        {
            // The dispatch calls FinalizeResPool for the label "Resource Pool", the set is named
            // ResourcePool, and ExcludeVirtualApp is forwarded only here.
            Context.UseParameterSet("ResourcePool")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("Resource Pool")
                .SetParameter("ResourcePoolId").ToParameter("ResourcePoolId")
                .SetParameter("ExcludeVirtualApp").ToParameter("ExcludeVirtualApp")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }

        private void FinalizeVm()
        {
            // The VM set uses the short label "VM" for both the set name and the ObjectType
            // constant.
            Context.UseParameterSet("VM")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("ObjectType").ToConstantValue("VM")
                .SetParameter("VmId").ToParameter("VmId")
                .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }
    }
}
