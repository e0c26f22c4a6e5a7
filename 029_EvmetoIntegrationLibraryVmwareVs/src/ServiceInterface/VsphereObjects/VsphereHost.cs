/*
 * Presents a VMware.Vim HostSystem through IVsphereHost as strings and nullable numbers. Each
 * getter reads the wrapped host on every access and walks Summary and its QuickStats, Runtime and
 * Hardware parts with null-conditional access, so a missing part yields null instead of throwing.
 * Managed object references become strings through VsphereObject.ToString. The Datastore and
 * Network reference arrays become comma-separated strings through VsphereObject.ToCsv.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.HostSystem instance with a domain specific interface instance.
    /// </summary>
    public class VsphereHost : VsphereObject, IVsphereHost
    {
        public VsphereHost(HostSystem host)
        {
            // Null is rejected so every getter can dereference _host directly.
            _host = host ?? throw new ArgumentNullException(nameof(host));
        }

        /// <inheritdoc />
        public string Mor => VsphereObject.ToString(_host.MoRef);

        /// <inheritdoc />
        public string Name => _host.Name;

        /// <inheritdoc />
        public string ParentMor => VsphereObject.ToString(_host.Parent);

        /// <inheritdoc />
        public string ManagementServerIp => _host.Summary?.ManagementServerIp;

        /// <inheritdoc />
        public int? OverallCpuUsage => _host.Summary?.QuickStats?.OverallCpuUsage;

        /// <inheritdoc />
        public int? OverallMemoryUsage => _host.Summary?.QuickStats?.OverallMemoryUsage;

        /// <inheritdoc />
        public int? Uptime => _host.Summary?.QuickStats?.Uptime;

        /// <inheritdoc />
        public string ConnectionState => _host.Summary?.Runtime?.ConnectionState.ToString();

        /// <inheritdoc />
        public bool? InMaintenanceMode => _host.Summary?.Runtime?.InMaintenanceMode;

        /// <inheritdoc />
        public string PowerState => _host.Summary?.Runtime?.PowerState.ToString();

        /// <inheritdoc />
        public string Uuid => _host.Summary?.Hardware?.Uuid;

        /// <inheritdoc />
        public int? CpuMhz => _host.Summary?.Hardware?.CpuMhz;

        /// <inheritdoc />
        public long? MemorySizeBytes => _host.Summary?.Hardware?.MemorySize;

        /// <inheritdoc />
        public int? NumCpuCores => _host.Summary?.Hardware?.NumCpuCores;

        /// <inheritdoc />
        public int? NumCpus => _host.Summary?.Hardware?.NumCpuPkgs;

        /// <inheritdoc />
        public int? NumCpuThreads => _host.Summary?.Hardware?.NumCpuThreads;

        /// <inheritdoc />
        public int? NumNics => _host.Summary?.Hardware?.NumNics;

        /// <inheritdoc />
        public string Datastores => VsphereObject.ToCsv(_host.Datastore);

        /// <inheritdoc />
        public string Networks => VsphereObject.ToCsv(_host.Network);

        /// <summary>
        /// Property paths that match what the getters read, from Name and Parent through the
        /// Summary sub-fields to Datastore and Network. NumCpus is served from
        /// Summary.Hardware.NumCpuPkgs. ConnectionState and PowerState are enum values turned into
        /// their names, and they are null when Summary or Runtime is absent.
        /// </summary>
        public static string[] Properties =
        {
            "Name",
            "Parent",
            "Summary.ManagementServerIp",
            "Summary.QuickStats.OverallCpuUsage",
            "Summary.QuickStats.OverallMemoryUsage",
            "Summary.QuickStats.Uptime",
            "Summary.Runtime.ConnectionState",
            "Summary.Runtime.InMaintenanceMode",
            "Summary.Runtime.PowerState",
            "Summary.Hardware.Uuid",
            "Summary.Hardware.CpuMhz",
            "Summary.Hardware.MemorySize",
            "Summary.Hardware.NumCpuCores",
            "Summary.Hardware.NumCpuPkgs",
            "Summary.Hardware.NumCpuThreads",
            "Summary.Hardware.NumNics",
            "Datastore",
            "Network"
        };

        /// <summary>
        /// The wrapped host; the field is readonly, so a wrapper reports the same instance for its
        /// whole life.
        /// </summary>
        private readonly HostSystem _host;
    }
}
