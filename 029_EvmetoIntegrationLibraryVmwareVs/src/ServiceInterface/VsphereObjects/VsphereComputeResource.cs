/*
 * Exposes a fetched SDK ComputeResource as flat strings and nullable numbers. Single references
 * become their string form, and reference lists become comma-separated text through the base-class
 * ToCsv. Summary figures are read through null-conditional access, so a null Summary yields null
 * for each of them. Properties names the property paths these members read.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereComputeResource : VsphereObject, IVsphereComputeResource
    {
        private readonly ComputeResource _computeRes;

        public VsphereComputeResource(ComputeResource computeRes)
        {
            // Null is rejected here, so later members can dereference the wrapped object.
            _computeRes = computeRes ?? throw new ArgumentNullException(nameof(computeRes));
        }

        public string Mor => _computeRes.MoRef?.ToString();
        public string Name => _computeRes.Name;
        public string ParentMor => _computeRes.Parent?.ToString();
        public string Datastores => ToCsv(_computeRes?.Datastore);
        public string Hosts => ToCsv(_computeRes?.Host);
        public string Networks => ToCsv(_computeRes?.Network);
        public string ResourcePoolMor => _computeRes.ResourcePool?.ToString();
        public int? EffectiveCpu => _computeRes.Summary?.EffectiveCpu;
        public long? EffectiveMemory => _computeRes.Summary?.EffectiveMemory;
        public int? NumCpuCores => _computeRes.Summary?.NumCpuCores;
        public int? NumCpuThreads => _computeRes.Summary?.NumCpuThreads;
        public int? NumEffectiveHosts => _computeRes.Summary?.NumEffectiveHosts;
        public int? NumHosts => _computeRes.Summary?.NumHosts;
        public int? TotalCpu => _computeRes.Summary?.TotalCpu;
        public long? TotalMemory => _computeRes.Summary?.TotalMemory;

        /// <summary>
        /// True only when the reference type is exactly "ClusterComputeResource", the same type
        /// string MoRef uses for clusters.
        /// </summary>
        public bool IsCluster => _computeRes.MoRef != null && _computeRes.MoRef.Type == "ClusterComputeResource";

        /// <summary>
        /// Lists a path for each value read except the object's own reference, which is read
        /// through MoRef and not from a property path.
        /// </summary>
        public static string[] Properties =
        {
            "Name",
            "Parent",
            "Datastore",
            "Host",
            "Network",
            "ResourcePool",
            "Summary.EffectiveCpu",
            "Summary.EffectiveMemory",
            "Summary.NumCpuCores",
            "Summary.NumCpuThreads",
            "Summary.NumEffectiveHosts",
            "Summary.NumHosts",
            "Summary.TotalCpu",
            "Summary.TotalMemory"
        };
    }
}
