/*
 * Exposes a vSphere datastore as Orchestrator activity data. Each property forwards to the wrapped
 * IVsphereDatastore on every read. Some properties are filterable: Accessible and Multiple Host
 * Access offer a fixed True/False choice, while Maintenance Mode and Type accept both listed
 * options and free-text relations. The byte counts are published unchanged and cannot be filtered.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class DatastoreAd : ActivityData, IVsphereDatastore
    {
        /// <summary>
        /// The only state. Values are read through it on demand and never cached, so outputs
        /// reflect the wrapped object whenever the framework reads them.
        /// </summary>
        private readonly IVsphereDatastore _datastore;

        /// <summary>
        /// There is no null guard. A null datastore surfaces as a NullReferenceException on the
        /// first property read, not here.
        /// </summary>
        public DatastoreAd(IVsphereDatastore datastore)
        {
            _datastore = datastore;
        }

        [ActivityOutput("Datastore (MOR)")]
        public string Mor => _datastore.Mor;

        [ActivityOutput("Name")]
        [ActivityFilter("Name", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        [Internal("Name", typeof(string))]
        public string Name => _datastore.Name;

        [ActivityOutput("Parent (MOR)")]
        [ActivityFilter("Parent (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Parent", typeof(MoRef))]
        public string Parent => _datastore.Parent;

        [ActivityOutput("Hosts (MOR)")]
        public string Hosts => _datastore.Hosts;

        /// <summary>
        /// Options "True,False" gives the filter a fixed choice list. The nullable return lets a
        /// missing value pass through as null rather than false.
        /// </summary>
        [ActivityOutput("Accessible")]
        [ActivityFilter("Accessible", Relations = Relation.EqualTo | Relation.NotEqualTo, Options = "True,False")]
        [Internal("Summary.Accessible", typeof(bool))]
        public bool? Accessible => _datastore.Accessible;

        /// <summary>
        /// Capacity, free space and uncommitted space are passed through as byte counts with no
        /// unit conversion here, and none of them is filterable.
        /// </summary>
        [ActivityOutput("Capacity (bytes)")]
        public long? CapacityBytes => _datastore.CapacityBytes;

        [ActivityOutput("Free Space (bytes)")]
        public long? FreeSpaceBytes => _datastore.FreeSpaceBytes;

        /// <summary>
        /// Because text relations such as Contains and MatchesPattern are allowed alongside the
        /// option list, a filter value need not be one of the listed states.
        /// </summary>
        [ActivityOutput("Maintenance Mode")]
        [ActivityFilter("Maintenance Mode", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern,
            Options = "enteringMaintenance,inMaintenance,normal")]
        [Internal("Summary.MaintenanceMode", typeof(string))]
        public string MaintenanceMode => _datastore.MaintenanceMode;

        [ActivityOutput("Multiple Host Access")]
        [ActivityFilter("Multiple Host Access", Relations = Relation.EqualTo | Relation.NotEqualTo, Options = "True,False")]
        [Internal("Summary.MultipleHostAccess", typeof(bool?))]
        public bool? MultipleHostAccess => _datastore.MultipleHostAccess;

        [ActivityOutput("Uncommitted (bytes)")]
        public long? UncommittedBytes => _datastore.UncommittedBytes;

        /// <summary>
        /// As with Maintenance Mode, the Options list only offers suggested values. A StartsWith or
        /// pattern filter can match any string the wrapped object returns.
        /// </summary>
        [ActivityOutput("Type")]
        [ActivityFilter("Type", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern,
            Options = "CIFS,NFS,NFS41,OTHER,VFFS,VMFS,vsan,VVOL")]
        [Internal("Summary.Type", typeof(string))]
        public string Type => _datastore.Type;
    }
}
