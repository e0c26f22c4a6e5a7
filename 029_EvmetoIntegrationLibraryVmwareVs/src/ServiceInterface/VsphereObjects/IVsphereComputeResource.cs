using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Flattened compute resource view; references are strings and Summary values are nullable.
    /// </summary>
    public interface IVsphereComputeResource
    {
        /// <summary>
        /// ManagedObjectReference
        /// </summary>
        string Mor { get; }

        /// <summary>
        /// Name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Parent ManagedObjectReference
        /// </summary>
        string ParentMor { get; }

        /// <summary>
        /// List of Datastore ManagedObjectReference
        /// </summary>
        string Datastores { get; }

        /// <summary>
        /// List of Host ManagedObjectReference
        /// </summary>
        string Hosts { get; }

        /// <summary>
        /// List of Network ManagedObjectReference
        /// </summary>
        string Networks { get; }

        /// <summary>
        /// Resource Pool ManagedObjectReference
        /// </summary>
        string ResourcePoolMor { get; }

        /// <summary>
        /// Summary, Effective Cpu
        /// </summary>
        int? EffectiveCpu { get; }

        /// <summary>
        /// Summary, Effective Memory
        /// </summary>
        long? EffectiveMemory { get; }

        /// <summary>
        /// Summary, Num Cpu Cores
        /// </summary>
        int? NumCpuCores { get; }

        /// <summary>
        /// Summary, Num Cpu Threads
        /// </summary>
        int? NumCpuThreads { get; }

        /// <summary>
        /// Summary, Num Effective Hosts
        /// </summary>
        int? NumEffectiveHosts { get; }

        /// <summary>
        /// Summary, Num Hosts
        /// </summary>
        int? NumHosts { get; }

        /// <summary>
        /// Summary, Total Cpu MHz
        /// </summary>
        int? TotalCpu { get; }

        /// <summary>
        /// Summary, Total Memory Bytes
        /// </summary>
        long? TotalMemory { get; }

        /// <summary>
        /// Flag for whether or not the compute resource object represents a cluster.
        /// </summary>
        bool IsCluster { get; }
    }
}
