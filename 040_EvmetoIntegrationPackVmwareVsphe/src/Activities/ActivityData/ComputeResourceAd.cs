/*
 * Exposes a vSphere compute resource to Orchestrator as published data. The wrapper implements the
 * interface it wraps and forwards every property get to the wrapped object, so values are read
 * from it at each access. ActivityOutput names each published field, ActivityFilter sets which
 * comparisons a runbook filter may use, and InternalAttribute records the internal path and type
 * that ActivityData's lookups return for a display name.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class ComputeResourceAd : ActivityData, IVsphereComputeResource
    {
        /// <summary>
        /// This must not be null, because it is stored unchecked and every property reads through
        /// it.
        /// </summary>
        private readonly IVsphereComputeResource _computeRes;

        public ComputeResourceAd(IVsphereComputeResource computeRes)
        {
            _computeRes = computeRes;
        }

        /// <summary>
        /// This field is published only; with no ActivityFilter it cannot be used as a filter
        /// condition.
        /// </summary>
        [ActivityOutput("Compute Resource (MOR)")]
        public string Mor => _computeRes.Mor;

        [ActivityOutput("Name")]
        [ActivityFilter("Name", Relations = VsphereStringRelations)]
        [Internal("Name", typeof(string))]
        public string Name => _computeRes.Name;

        /// <summary>
        /// The recorded internal type is MoRef while the published value is a string, so
        /// GetInternalType returns MoRef for "Parent (MOR)" rather than string.
        /// </summary>
        [ActivityOutput("Parent (MOR)")]
        [ActivityFilter("Parent (MOR)", Relations = IdRelations)]
        [Internal("Parent", typeof(MoRef))]
        public string ParentMor => _computeRes.ParentMor;

        /// <summary>
        /// Datastores, Hosts and Networks have filters but no InternalAttribute, so ActivityData's
        /// internal-name lookups have no mapping for these display names.
        /// </summary>
        [ActivityOutput("Datastores (MOR)")]
        [ActivityFilter("Datastores (MOR)", Relations = StringListRelations)]
        public string Datastores => _computeRes.Datastores;

        [ActivityOutput("Hosts (MOR)")]
        [ActivityFilter("Hosts (MOR)", Relations = StringListRelations)]
        public string Hosts => _computeRes.Hosts;

        [ActivityOutput("Networks (MOR)")]
        [ActivityFilter("Networks (MOR)", Relations = StringListRelations)]
        public string Networks => _computeRes.Networks;

        [ActivityOutput("Resource Pool (MOR)")]
        [ActivityFilter("Resource Pool (MOR)", Relations = IdRelations)]
        [Internal("ResourcePool", typeof(MoRef))]
        public string ResourcePoolMor => _computeRes.ResourcePoolMor;

        /// <summary>
        /// The numeric summary filters use IdRelations, so a runbook can test for an exact value
        /// but not for a range. Their internal names are dotted paths under Summary, each paired
        /// with the CLR type of the value.
        /// </summary>
        [ActivityOutput("Effective CPU (MHz)")]
        [ActivityFilter("Effective CPU (MHz)", Relations = IdRelations)]
        [Internal("Summary.EffectiveCpu", typeof (int))]
        public int? EffectiveCpu => _computeRes.EffectiveCpu;

        [ActivityOutput("Effective Memory (MB)")]
        [ActivityFilter("Effective Memory (MB)", Relations = IdRelations)]
        [Internal("Summary.EffectiveMemory", typeof (long))]
        public long? EffectiveMemory => _computeRes.EffectiveMemory;

        [ActivityOutput("Number of CPU Cores")]
        [ActivityFilter("Number of CPU Cores", Relations = IdRelations)]
        [Internal("Summary.NumCpuCores", typeof (int))]
        public int? NumCpuCores => _computeRes.NumCpuCores;

        [ActivityOutput("Number of CPU Threads")]
        [ActivityFilter("Number of CPU Threads", Relations = IdRelations)]
        [Internal("Summary.NumCpuThreads", typeof (int))]
        public int? NumCpuThreads => _computeRes.NumCpuThreads;

        [ActivityOutput("Number of Effective Hosts")]
        [ActivityFilter("Number of Effective Hosts", Relations = IdRelations)]
        [Internal("Summary.NumEffectiveHosts", typeof (int))]
        public int? NumEffectiveHosts => _computeRes.NumEffectiveHosts;

        [ActivityOutput("Number of Hosts")]
        [ActivityFilter("Number of Hosts", Relations = IdRelations)]
        [Internal("Summary.NumHosts", typeof (int))]
        public int? NumHosts => _computeRes.NumHosts;

        [ActivityOutput("Total CPU (MHz)")]
        [ActivityFilter("Total CPU (MHz)", Relations = IdRelations)]
        [Internal("Summary.TotalCpu", typeof (int))]
        public int? TotalCpu => _computeRes.TotalCpu;

        /// <summary>
        /// Total memory is labelled in bytes while Effective Memory is labelled in MB, so the two
        /// need converting before comparison. For example, 1 GiB shows as 1073741824 here but as
        /// 1024 in MB.
        /// </summary>
        [ActivityOutput("Total Memory (bytes)")]
        [ActivityFilter("Total Memory (bytes)", Relations = IdRelations)]
        [Internal("Summary.TotalMemory", typeof (long))]
        public long? TotalMemory => _computeRes.TotalMemory;

        /// <summary>
        /// This field is published only, with no filter and no internal mapping.
        /// </summary>
        [ActivityOutput("Is Cluster")]
        public bool IsCluster => _computeRes.IsCluster;
    }
}
