/*
 * Builds the design-time shape of an activity that fetches one kind of vSphere object. First comes
 * a mandatory Hashtable Connection parameter, then an Object Type discovery, then a Search By
 * discovery whose options and default depend on the chosen type. DesignActivity reads the object
 * type and hands off to one Design* method per type. Each of those calls DesignSearchBy before
 * adding its parameters and outputs. An ID search adds one mandatory string ID parameter plus
 * outputs from that type's field list, and a filter search calls DesignOutputsAndFilters on the
 * same fields; any selection no case matches throws through ExceptionFactory.InvalidOption.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Discovery.VsphereProvider;
using Evmeto.Vmware.Vsphere.Exceptions;
using Evmeto.Vmware.Vsphere.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Vmware.Vsphere.Discovery
{
    /// <summary>
    /// Every Design* method below has the same shape. Adding an object type therefore needs a new
    /// option list field, a case in DesignActivity and a matching method, and that method's case
    /// labels must equal the strings in its list.
    /// </summary>
    public class GetVsphereObjectDesigner : VsphereActivityDesigner
    {
        public GetVsphereObjectDesigner(IDesignContext context, IVsphereProvider provider)
            : base(context, provider) { }

        /// <summary>
        /// These lists are read from Strings once, when the type is first used. The switches
        /// compare against literal strings, so a list entry spelled differently from its case label
        /// ends in InvalidOption when selected.
        /// </summary>
        private static readonly IList<string> ObjectTypes = Strings.VsphereObjectTypeOptions.List;
        /// <summary>
        /// There is one Search By list per object type, and each is passed to DesignSearchBy only
        /// by its own Design* method.
        /// </summary>
        private static readonly IList<string> SearchClusterBy = Strings.SearchClusterByOptions.List;
        private static readonly IList<string> SearchComputeResBy = Strings.SearchComputeResByOptions.List;
        private static readonly IList<string> SearchDatacenterBy = Strings.SearchDatacenterByOptions.List;
        private static readonly IList<string> SearchDatastoreBy = Strings.SearchDatastoreByOptions.List;
        private static readonly IList<string> SearchFolderBy = Strings.SearchFolderByOptions.List;
        private static readonly IList<string> SearchHostBy = Strings.SearchHostByOptions.List;
        private static readonly IList<string> SearchNetworkBy = Strings.SearchNetworkByOptions.List;
        private static readonly IList<string> SearchResPoolBy = Strings.SearchResPoolByOptions.List;
        private static readonly IList<string> SearchVmBy = Strings.SearchVmByOptions.List;

        /// <summary>
        /// Connection is added before either discovery, so it is declared whatever object type or
        /// search mode is chosen afterwards.
        /// </summary>
        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory();
            // The returned string is the held selection, or the first ObjectTypes entry when none
            // is held, and it alone picks the branch below.
            string objectType = DesignObjectType();
            switch (objectType)
            {
                case "Cluster":
                    DesignCluster();
                    break;
                case "Compute Resource":
                    DesignComputeResource();
                    break;
                case "Datacenter":
                    DesignDatacenter();
                    break;
                case "Datastore":
                    DesignDatastore();
                    break;
                case "Folder":
                    DesignFolder();
                    break;
                case "Host":
                    DesignHost();
                    break;
                case "Network":
                    DesignNetwork();
                    break;
                case "Resource Pool":
                    DesignResPool();
                    break;
                case "VM":
                    DesignVm();
                    break;
                default:
                    // Reached when the selection is none of the nine labels above, for instance an
                    // ObjectTypes entry whose text differs from its case label.
                    throw ExceptionFactory.InvalidOption("Object Type", objectType);
            }
        }

        /// <summary>
        /// Reads the current Object Type selection and registers the discovery again with the full
        /// option list and that value, so the discovery holds the same value the switch acts on.
        /// </summary>
        private string DesignObjectType()
        {
            // ObjectTypes.First() is evaluated as an argument on every call, so an empty list
            // throws InvalidOperationException before any selection is read.
            string objectType = Context.GetSelectionOrDefault("Object Type", ObjectTypes.First());
            Context.AddDiscovery("Object Type")
                .WithOptions(ObjectTypes)
                .WithValue(objectType);

            return objectType;
        }

        /// <summary>
        /// Example: with Search By unset, searchBy is "Cluster Filters", so no ClusterId parameter
        /// is added and both outputs and filters come from the cluster fields.
        /// </summary>
        private void DesignCluster()
        {
            string searchBy = DesignSearchBy(SearchClusterBy, "Cluster Filters");

            switch (searchBy)
            {
                // An ID search adds only the mandatory ID parameter and then designs outputs from
                // the same field set, passing false.
                case "Cluster ID":
                    Context.AddParameter("ClusterId")
                        .WithDisplayName("Cluster ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Cluster.Fields, false);
                    break;

                // A filter search adds no ID parameter; outputs and filters are both built from
                // the cluster fields.
                case "Cluster Filters":
                    DesignOutputsAndFilters(vSphereObject.Cluster.Fields);
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Compute resources follow the cluster pattern, except that filter mode gets one extra
        /// parameter.
        /// </summary>
        private void DesignComputeResource()
        {
            string searchBy = DesignSearchBy(SearchComputeResBy, "Compute Resource Filters");

            switch (searchBy)
            {
                case "Compute Resource ID":
                    Context.AddParameter("ComputeResourceId")
                        .WithDisplayName("Compute Resource ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.ComputeResource.Fields, false);
                    break;

                case "Compute Resource Filters":
                    // ExcludeCluster exists only in filter mode and is an optional bool that
                    // defaults to true, unlike the mandatory ID parameter of the other branch.
                    Context.AddParameter("ExcludeCluster")
                        .WithDisplayName("Exclude Cluster")
                        .WithDataType(typeof(bool))
                        .WithDefaultValue(true);
                    DesignOutputsAndFilters(vSphereObject.ComputeResource.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Datacenter search follows the cluster pattern exactly, with DatacenterId as the ID
        /// parameter.
        /// </summary>
        private void DesignDatacenter()
        {
            string searchBy = DesignSearchBy(SearchDatacenterBy, "Datacenter Filters");

            switch (searchBy)
            {
                case "Datacenter ID":
                    Context.AddParameter("DatacenterId")
                        .WithDisplayName("Datacenter ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Datacenter.Fields, false);
                    break;

                case "Datacenter Filters":
                    DesignOutputsAndFilters(vSphereObject.Datacenter.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Datastores are the only type with a third search mode, so SearchDatastoreBy has to carry
        /// a "Compute Resource ID" entry for that case to be selectable.
        /// </summary>
        private void DesignDatastore()
        {
            string searchBy = DesignSearchBy(SearchDatastoreBy, "Datastore Filters");

            switch (searchBy)
            {
                case "Datastore ID":
                    Context.AddParameter("DatastoreId")
                        .WithDisplayName("Datastore ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Datastore.Fields, false);
                    break;

                case "Compute Resource ID":
                    // The parameter is named DatastoreComputeResourceId, apart from the
                    // ComputeResourceId of DesignComputeResource. It is added in front of the same
                    // outputs and filters the plain filter branch builds.
                    Context.AddParameter("DatastoreComputeResourceId")
                        .WithDisplayName("Compute Resource ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputsAndFilters(vSphereObject.Datastore.Fields);
                    break;

                case "Datastore Filters":
                    // Same output and filter design as the Compute Resource ID branch, without the
                    // extra parameter.
                    DesignOutputsAndFilters(vSphereObject.Datastore.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// The folder, host and network designs below differ from DesignCluster only in their
        /// option list, labels, ID parameter name and field set.
        /// </summary>
        private void DesignFolder()
        {
            string searchBy = DesignSearchBy(SearchFolderBy, "Folder Filters");

            switch (searchBy)
            {
                case "Folder ID":
                    Context.AddParameter("FolderId")
                        .WithDisplayName("Folder ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Folder.Fields, false);
                    break;

                case "Folder Filters":
                    DesignOutputsAndFilters(vSphereObject.Folder.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private void DesignHost()
        {
            string searchBy = DesignSearchBy(SearchHostBy, "Host Filters");

            switch (searchBy)
            {
                case "Host ID":
                    Context.AddParameter("HostId")
                        .WithDisplayName("Host ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Host.Fields, false);
                    break;

                case "Host Filters":
                    DesignOutputsAndFilters(vSphereObject.Host.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        private void DesignNetwork()
        {
            string searchBy = DesignSearchBy(SearchNetworkBy, "Network Filters");

            switch (searchBy)
            {
                case "Network ID":
                    Context.AddParameter("NetworkId")
                        .WithDisplayName("Network ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Network.Fields, false);
                    break;

                case "Network Filters":
                    DesignOutputsAndFilters(vSphereObject.Network.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Resource pools mirror compute resources: filter mode adds one optional bool before
        /// outputs and filters.
        /// </summary>
        private void DesignResPool()
        {
            string searchBy = DesignSearchBy(SearchResPoolBy, "Resource Pool Filters");

            switch (searchBy)
            {
                case "Resource Pool ID":
                    Context.AddParameter("ResourcePoolId")
                        .WithDisplayName("Resource Pool ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.ResourcePool.Fields, false);
                    break;

                case "Resource Pool Filters":
                    // ExcludeVirtualApp is optional and defaults to true, and the ID branch never
                    // declares it.
                    Context.AddParameter("ExcludeVirtualApp")
                        .WithDisplayName("Exclude Virtual App")
                        .WithDataType(typeof(bool))
                        .WithDefaultValue(true);
                    DesignOutputsAndFilters(vSphereObject.ResourcePool.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// VM search follows the cluster pattern, with VmId as the ID parameter and the VM fields
        /// as outputs.
        /// </summary>
        private void DesignVm()
        {
            string searchBy = DesignSearchBy(SearchVmBy, "VM Filters");

            switch (searchBy)
            {
                case "VM ID":
                    Context.AddParameter("VmId")
                        .WithDisplayName("VM ID")
                        .WithDataType(typeof(string))
                        .IsMandatory();
                    DesignOutputs(vSphereObject.Vm.Fields, false);
                    break;

                case "VM Filters":
                    DesignOutputsAndFilters(vSphereObject.Vm.Fields);
                    break;

                default:
                    throw ExceptionFactory.InvalidOption("Search By", searchBy);
            }
        }

        /// <summary>
        /// Shared by every Design* method. The options argument is that type's list and
        /// defaultValue is its filter label, so an unset Search By always leads to filter search.
        /// </summary>
        private string DesignSearchBy(IEnumerable<string> options, string defaultValue)
        {
            // Unlike DesignObjectType, this read also passes "Object Type", the discovery
            // registered just before it. Its fallback is the caller's filter label, not the first
            // list entry.
            string searchBy = Context.GetSelectionOrDefault("Search By", "Object Type", defaultValue);

            Context.AddDiscovery("Search By")
                .WithOptions(options)
                .WithValue(searchBy);

            return searchBy;
        }
    }
}
