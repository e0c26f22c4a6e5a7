/*
 * Exposes a vSphere virtual machine as Orchestrator activity data, forwarding each property to the
 * wrapped IVsphereVm whenever it is read. Identity, placement and configuration values are
 * published. Name, Guest OS ID and Version accept text relations, while references, UUIDs and Is
 * Template allow only exact matches. Two count properties carry no ActivityOutput, so they are
 * available to code using the class but are not published to workflows.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class VmAd : ActivityData, IVsphereVm
    {
        /// <summary>
        /// The only field. Every getter reads through it, and no value is copied or cached.
        /// </summary>
        private readonly IVsphereVm _vm;

        /// <summary>
        /// Not checked for null. A null VM fails at the first property read rather than at
        /// construction.
        /// </summary>
        public VmAd(IVsphereVm vm)
        {
            _vm = vm;
        }

        [ActivityOutput("VM (MOR)")]
        public string Mor => _vm.Mor;

        [ActivityOutput("Name")]
        [ActivityFilter("Name", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        [Internal("Name", typeof(string))]
        public string Name => _vm.Name;

        [ActivityOutput("Parent (MOR)")]
        [ActivityFilter("Parent (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Parent", typeof(MoRef))]
        public string ParentMor => _vm.ParentMor;

        /// <summary>
        /// Resource pool and parent references filter by exact MOR only.
        /// </summary>
        [ActivityOutput("Resource Pool (MOR)")]
        [ActivityFilter("Resource Pool (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("ResourcePool", typeof(MoRef))]
        public string ResourcePoolMor => _vm.ResourcePoolMor;

        [ActivityOutput("Datastores (MOR)")]
        public string Datastores => _vm.Datastores;

        [ActivityOutput("Networks (MOR)")]
        public string Networks => _vm.Networks;

        /// <summary>
        /// Its label lacks the "(MOR)" suffix used elsewhere, but the Internal type is MoRef and an
        /// exact reference string is still needed to match.
        /// </summary>
        [ActivityOutput("Parent VApp")]
        [ActivityFilter("Parent VApp", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("ParentVapp", typeof(MoRef))]
        public string ParentVappMor => _vm.ParentVappMor;

        /// <summary>
        /// Only the guest OS ID is filterable. This descriptive value is published without a
        /// filter.
        /// </summary>
        [ActivityOutput("Guest OS")]
        public string GuestOs => _vm.GuestOs;

        [ActivityOutput("Guest OS ID")]
        [ActivityFilter("Guest OS ID", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        [Internal("Summary.Config.GuestId", typeof(string))]
        public string GuestOsId => _vm.GuestOsId;

        /// <summary>
        /// Instance UUID and UUID are both exposed, and each filters by exact equality only.
        /// </summary>
        [ActivityOutput("Instance UUID")]
        [ActivityFilter("Instance UUID", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Config.InstanceUuid", typeof(string))]
        public string InstanceUuid => _vm.InstanceUuid;

        /// <summary>
        /// Memory in MB, CPU count and NIC count are published but not filterable, so they cannot
        /// narrow VM results.
        /// </summary>
        [ActivityOutput("Memory (MB)")]
        public int? MemoryMb => _vm.MemoryMb;

        [ActivityOutput("Number of CPUs")]
        public int? NumberOfCpus => _vm.NumberOfCpus;

        /// <summary>
        /// Carries no ActivityOutput attribute, so it is not published even though it reads the
        /// wrapped value.
        /// </summary>
        public int? NumberOfCoresPerSocket => _vm.NumberOfCoresPerSocket;

        [ActivityOutput("Number of NICs")]
        public int? NumberOfNics => _vm.NumberOfNics;

        /// <summary>
        /// Like the cores-per-socket count, it is readable in code but not offered as an output.
        /// </summary>
        public int? NumberOfVirtualDisks => _vm.NumberOfVirtualDisks;

        /// <summary>
        /// The filter offers a True/False choice. The Internal type is bool, while the property
        /// returns a nullable bool that passes a missing value through as null.
        /// </summary>
        [ActivityOutput("Is Template")]
        [ActivityFilter("Is Template", Relations = Relation.EqualTo | Relation.NotEqualTo, Options = "True,False")]
        [Internal("Summary.Config.Template", typeof(bool))]
        public bool? IsTemplate => _vm.IsTemplate;

        [ActivityOutput("UUID")]
        [ActivityFilter("UUID", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Config.Uuid", typeof(string))]
        public string Uuid => _vm.Uuid;

        [ActivityOutput("VMX Path")]
        public string VmxPath => _vm.VmxPath;

        /// <summary>
        /// Its Internal path is "Config.Version", outside the "Summary.Config" prefix used by the
        /// other configuration filters.
        /// </summary>
        [ActivityOutput("Version")]
        [ActivityFilter("Version", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        [Internal("Config.Version", typeof(string))]
        public string Version => _vm.Version;
    }
}
