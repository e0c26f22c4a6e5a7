/*
 * Wraps a vSphere host as Orchestrator activity data, forwarding each property to the wrapped
 * IVsphereHost on every read. Most properties carry an Internal attribute naming a dotted path
 * under Summary.QuickStats, Summary.Runtime or Summary.Hardware, paired with a type. Numeric
 * filters allow only EqualTo and NotEqualTo, so exact values can be matched but ranges cannot.
 * Datastores, Networks and the management server address are published only.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData
{
    [ActivityData]
    public class HostAd : ActivityData, IVsphereHost
    {
        /// <summary>
        /// Read on every property access and never copied, so outputs follow whatever the wrapped
        /// host returns at that moment.
        /// </summary>
        private readonly IVsphereHost _host;

        /// <summary>
        /// There is no guard against null. Such a host causes a NullReferenceException at the first
        /// property read.
        /// </summary>
        public HostAd(IVsphereHost host)
        {
            _host = host;
        }

        /// <summary>
        /// The host's own reference is published but cannot be filtered.
        /// </summary>
        [ActivityOutput("Host (MOR)")]
        public string Mor => _host.Mor;

        [ActivityOutput("Name")]
        [ActivityFilter("Name", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern)]
        [Internal("Name", typeof(string))]
        public string Name => _host.Name;

        /// <summary>
        /// Only exact matches are allowed on the parent reference, so the full MOR string is
        /// required.
        /// </summary>
        [ActivityOutput("Parent (MOR)")]
        [ActivityFilter("Parent (MOR)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Parent", typeof(MoRef))]
        public string ParentMor => _host.ParentMor;

        /// <summary>
        /// Published only, with no filter or Internal path.
        /// </summary>
        [ActivityOutput("Management Server IP Address")]
        public string ManagementServerIp => _host.ManagementServerIp;

        /// <summary>
        /// Units come from the labels: CPU usage in MHz and memory usage in MB. The values pass
        /// through unconverted, and an equality filter must use these units.
        /// </summary>
        [ActivityOutput("Overall CPU Usage (MHz)")]
        [ActivityFilter("Overall CPU Usage (MHz)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.QuickStats.OverallCpuUsage", typeof(int?))]
        public int? OverallCpuUsage => _host.OverallCpuUsage;

        [ActivityOutput("Overall Memory Usage (MB)")]
        [ActivityFilter("Overall Memory Usage (MB)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.QuickStats.OverallMemoryUsage", typeof(int?))]
        public int? OverallMemoryUsage => _host.OverallMemoryUsage;

        /// <summary>
        /// The label gives no unit, and the value passes through as the wrapped integer.
        /// </summary>
        [ActivityOutput("Uptime")]
        [ActivityFilter("Uptime", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.QuickStats.Uptime", typeof(int?))]
        public int? Uptime => _host.Uptime;

        /// <summary>
        /// Connection State and Power State offer option lists but also text relations, so filters
        /// are not limited to the listed states.
        /// </summary>
        [ActivityOutput("Connection State")]
        [ActivityFilter("Connection State", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern,
            Options = "connected,disconnected,notResponding")]
        [Internal("Summary.Runtime.ConnectionState", typeof(string))]
        public string ConnectionState => _host.ConnectionState;

        /// <summary>
        /// The Internal attribute names the runtime path with type bool, while the property returns
        /// a nullable bool that passes a missing value through as null.
        /// </summary>
        [ActivityOutput("In Maintenance Mode")]
        [ActivityFilter("In Maintenance Mode", Relations = Relation.EqualTo | Relation.NotEqualTo, Options = "True,False")]
        [Internal("Summary.Runtime.InMaintenanceMode", typeof(bool))]
        public bool? InMaintenanceMode => _host.InMaintenanceMode;

        [ActivityOutput("Power State")]
        [ActivityFilter("Power State", Relations = Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.StartsWith | Relation.EndsWith | Relation.MatchesPattern | Relation.DoesNotMatchPattern, Options = "poweredOff,poweredOn,standBy,unknown")]
        [Internal("Summary.Runtime.PowerState", typeof(string))]
        public string PowerState => _host.PowerState;

        /// <summary>
        /// Filtered only by exact equality, so a partial UUID will not match.
        /// </summary>
        [ActivityOutput("UUID")]
        [ActivityFilter("UUID", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.Uuid", typeof(string))]
        public string Uuid => _host.Uuid;

        [ActivityOutput("CPU Mhz")]
        [ActivityFilter("CPU Mhz", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.CpuMhz", typeof(int))]
        public int? CpuMhz => _host.CpuMhz;

        /// <summary>
        /// Memory size is in bytes here, unlike the MB usage figure above. Comparing the two needs
        /// a conversion outside this class.
        /// </summary>
        [ActivityOutput("Memory Size (bytes)")]
        [ActivityFilter("Memory Size (bytes)", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.MemorySize", typeof(long))]
        public long? MemorySizeBytes => _host.MemorySizeBytes;

        /// <summary>
        /// The Internal attributes for these counts name the type short, while the properties
        /// return nullable ints.
        /// </summary>
        [ActivityOutput("Number of CPU Cores")]
        [ActivityFilter("Number of CPU Cores", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.NumCpuCores", typeof(short))]
        public int? NumCpuCores => _host.NumCpuCores;

        /// <summary>
        /// The label says CPUs while the Internal path names CPU packages (NumCpuPkgs). Cores and
        /// threads are published separately.
        /// </summary>
        [ActivityOutput("Number of CPUs")]
        [ActivityFilter("Number of CPUs", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.NumCpuPkgs", typeof(short))]
        public int? NumCpus => _host.NumCpus;

        [ActivityOutput("Number of CPU Threads")]
        [ActivityFilter("Number of CPU Threads", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.NumCpuThreads", typeof(short))]
        public int? NumCpuThreads => _host.NumCpuThreads;

        [ActivityOutput("Number of Nics")]
        [ActivityFilter("Number of Nics", Relations = Relation.EqualTo | Relation.NotEqualTo)]
        [Internal("Summary.Hardware.NumNics", typeof(short))]
        public int? NumNics => _host.NumNics;

        /// <summary>
        /// Reference lists are published as single strings and have no filter, so they cannot
        /// narrow host results.
        /// </summary>
        [ActivityOutput("Datastores (MOR)")]
        public string Datastores => _host.Datastores;

        [ActivityOutput("Networks (MOR)")]
        public string Networks => _host.Networks;
    }
}
