namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Host view built from the Summary paths.
    /// </summary>
    public interface IVsphereHost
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
        /// ManagementServerIp
        /// </summary>
        string ManagementServerIp { get; }

        /// <summary>
        /// OverallCpuUsage
        /// </summary>
        int? OverallCpuUsage { get; }

        /// <summary>
        /// OverallMemoryUsage
        /// </summary>
        int? OverallMemoryUsage { get; }

        /// <summary>
        /// Uptime
        /// </summary>
        int? Uptime { get; }

        /// <summary>
        /// ConnectionState
        /// </summary>
        string ConnectionState { get; }

        /// <summary>
        /// InMaintenanceMode
        /// </summary>
        bool? InMaintenanceMode { get; }

        /// <summary>
        /// PowerState
        /// </summary>
        string PowerState { get; }

        /// <summary>
        /// Uuid
        /// </summary>
        string Uuid { get; }

        /// <summary>
        /// CpuMhz
        /// </summary>
        int? CpuMhz { get; }

        /// <summary>
        /// MemorySizeBytes
        /// </summary>
        long? MemorySizeBytes { get; }

        /// <summary>
        /// NumCpuCores
        /// </summary>
        int? NumCpuCores { get; }

        /// <summary>
        /// NumCpus
        /// </summary>
        int? NumCpus { get; }

        /// <summary>
        /// NumCpuThreads
        /// </summary>
        int? NumCpuThreads { get; }

        /// <summary>
        /// NumNics
        /// </summary>
        int? NumNics { get; }

        /// <summary>
        /// Datastores
        /// </summary>
        string Datastores { get; }

        /// <summary>
        /// Networks
        /// </summary>
        string Networks { get; }
    }
}
