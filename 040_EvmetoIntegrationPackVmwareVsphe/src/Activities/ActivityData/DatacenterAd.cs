/*
 * Wraps a vSphere datacenter object as Orchestrator activity data, so its values can be published
 * as activity outputs and some of them offered as filters. Every property is a read-only
 * pass-through to the wrapped IVsphereDatacenter. Nothing is computed or stored apart from that
 * one reference.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class DatacenterAd : ActivityData, IVsphereDatacenter
    {
        /// <summary>
        /// Held for the wrapper's whole lifetime and never copied, so each getter reads the wrapped
        /// object at the moment the property is accessed.
        /// </summary>
        private readonly IVsphereDatacenter _datacenter;

        /// <summary>
        /// The argument is not checked for null. A null is stored as given and only fails, with a
        /// NullReferenceException, when a property is first read.
        /// </summary>
        public DatacenterAd(IVsphereDatacenter datacenter)
        {
            _datacenter = datacenter;
        }

        /// <summary>
        /// Published but not filterable, unlike Name and the folder references below.
        /// </summary>
        [ActivityOutput("Datacenter (MOR)")]
        public string Mor => _datacenter.Mor;

        /// <summary>
        /// Name is the only property here that accepts text relations such as Contains or
        /// MatchesPattern. Its Internal attribute pairs it with the path "Name" and the type
        /// string.
        /// </summary>
        [ActivityOutput("Name")]
        [ActivityFilter("Name", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        [Internal("Name", typeof(string))]
        public string Name => _datacenter.Name;

        /// <summary>
        /// Reference filters allow only EqualTo and NotEqualTo, so a user must give the exact MOR
        /// string to match.
        /// </summary>
        [ActivityOutput("Parent (MOR)")]
        [ActivityFilter("Parent (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Parent", typeof(MoRef))]
        public string ParentMor => _datacenter.ParentMor;

        /// <summary>
        /// Datastores and Networks have no ActivityFilter, so they can be read as outputs but
        /// cannot narrow results.
        /// </summary>
        [ActivityOutput("Datastores (MOR)")]
        public string Datastores => _datacenter.Datastores;

        [ActivityOutput("Networks (MOR)")]
        public string Networks => _datacenter.Networks;

        [ActivityOutput("Datastore Folder (MOR)")]
        [ActivityFilter("Datastore Folder (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("DatastoreFolder", typeof(MoRef))]
        public string DatastoreFolderMor => _datacenter.DatastoreFolderMor;

        [ActivityOutput("Host Folder (MOR)")]
        [ActivityFilter("Host Folder (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("HostFolder", typeof(MoRef))]
        public string HostFolderMor => _datacenter.HostFolderMor;

        [ActivityOutput("Network Folder (MOR)")]
        [ActivityFilter("Network Folder (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("NetworkFolder", typeof(MoRef))]
        public string NetworkFolderMor => _datacenter.NetworkFolderMor;

        [ActivityOutput("VM Folder (MOR)")]
        [ActivityFilter("VM Folder (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("VmFolder", typeof(MoRef))]
        public string VmFolderMor => _datacenter.VmFolderMor;
    }
}
