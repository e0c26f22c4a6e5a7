/*
 * Defines a lookup and listing contract over a vSphere inventory, addressed by names rather than
 * by identifiers. Get methods return one typed object and List methods return names, narrowed
 * first by datacenter name and then by cluster or host where those apply. ListCustomSpecs takes no
 * arguments and GetAttributeDef filters by attribute type, so these two are the only members that
 * take no datacenter. GetTemplate returns an IVsphereVm rather than a separate template type.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.Vmware.Vsphere.Discovery.VsphereProvider
{
    public interface IVsphereProvider
    {
        IVsphereDatacenter GetDatacenter(string datacenterName);
        /// <summary>
        /// Takes cluster and host names together, while the matching List methods are split into
        /// ForCluster and ForHost variants.
        /// </summary>
        IVsphereDatastore GetDatastore(string datacenterName, string clusterName, string hostName, string datastoreName);
        IVsphereHost GetHost(string datacenterName, string clusterName, string hostName);
        IVsphereResPool GetResPool(string datacenterName, string clusterName, string hostName, string resPoolName);
        IVsphereVm GetTemplate(string datacenterName, string templateName);
        IVsphereFolder GetVmFolder(string datacenterName, string folderName);
        IList<string> ListClusters(string datacenterName);
        IEnumerable<string> ListCustomSpecs();
        IList<string> ListDatacenters();
        IList<string> ListDatastoresForCluster(string datacenterName, string clusterName);
        IList<string> ListDatastoresForHost(string datacenterName, string hostName);
        /// <summary>
        /// clusterName defaults to null, so callers may leave it out; what null selects is up to
        /// the implementing class.
        /// </summary>
        IList<string> ListHosts(string datacenterName, string clusterName = null);
        IList<string> ListResPoolsForCluster(string datacenterName, string clusterName);
        IList<string> ListResPoolsForHost(string datacenterName, string hostName);
        IList<string> ListTemplates(string datacenterName);
        IList<string> ListVmFolders(string datacenterName);
        IList<string> ListNonTemplates(string datacenterName);
        /// <summary>
        /// Returns custom field definitions selected by an attribute type string and takes no
        /// datacenter name.
        /// </summary>
        IList<IVsphereCustomFieldDef> GetAttributeDef(string attributeType);
    }
}
