/*
 * Declares the fields of a host system, sorted by label once at type initialization, and draws two
 * filter value sets from the option lists in Common.Strings. Most hardware and runtime fields
 * filter on a path under Summary.Hardware or Summary.Runtime, so the field name and the filtered
 * property differ. The usage figures, uptime, management server IP and the datastore and network
 * lists carry no filter.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Vmware.Vsphere.Common.Strings;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class Host : ObjectInfo
    {
        /// <summary>
        /// The Connection State and Power State filters receive ConnectionStateOptions.List and
        /// PowerStateOptions.List, whose camel-cased values include notResponding and standBy, so a
        /// new state must be added to those lists. Names do not always line up: NumCpus filters on
        /// Summary.Hardware.NumCpuPkgs, and MemorySizeBytes on Summary.Hardware.MemorySize. UUID
        /// uses IdOperators with a plain string filter type, not MoRef. The numeric fields allow
        /// only equal and not equal, since NumberOperators holds just those two.
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("Mor").WithLabel("Host ID").WithType(typeof(string)),
                Field("Name").WithLabel("Host Name").WithType(typeof(string))
                    .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("ParentMor")
                    .WithLabel("Parent ID").WithType(typeof(string))
                    .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("ManagementServerIp").WithLabel("Management Server IP Address").WithType(typeof(string)),
                Field("OverallCpuUsage").WithLabel("Overall CPU Usage (MHz)").WithType(typeof(int)),
                Field("OverallMemoryUsage").WithLabel("Overall Memory Usage (MB)").WithType(typeof(int)),
                Field("Uptime").WithLabel("Uptime").WithType(typeof(int)),
                Field("ConnectionState")
                    .WithLabel("Connection State").WithType(typeof(string))
                    .WithFilter("Summary.Runtime.ConnectionState")
                    .WithFilterOperator(StringOperators).WithFilterType(typeof(string))
                    .WithFilterValues(ConnectionStateOptions.List),
                Field("InMaintenanceMode")
                    .WithLabel("In Maintenance Mode").WithType(typeof(bool))
                    .WithFilter("Summary.Runtime.InMaintenanceMode").WithFilterOperator(BoolOperators).WithFilterType(typeof(bool)),
                Field("PowerState")
                    .WithLabel("Power State").WithType(typeof(string))
                    .WithFilter("Summary.Runtime.PowerState")
                    .WithFilterOperator(StringOperators).WithFilterType(typeof(string))
                    .WithFilterValues(PowerStateOptions.List),
                Field("Uuid")
                    .WithLabel("UUID").WithType(typeof(string))
                    .WithFilter("Summary.Hardware.Uuid").WithFilterOperator(IdOperators).WithFilterType(typeof(string)),
                Field("CpuMhz")
                    .WithLabel("CPU Mhz").WithType(typeof(int))
                    .WithFilter("Summary.Hardware.CpuMhz").WithFilterOperator(NumberOperators).WithFilterType(typeof(int)),
                Field("MemorySizeBytes")
                    .WithLabel("Memory Size (bytes)").WithType(typeof(long))
                    .WithFilter("Summary.Hardware.MemorySize").WithFilterOperator(NumberOperators).WithFilterType(typeof(long)),
                Field("NumCpuCores")
                    .WithLabel("Number of CPU Cores").WithType(typeof(short))
                    .WithFilter("Summary.Hardware.NumCpuCores").WithFilterOperator(NumberOperators).WithFilterType(typeof(short)),
                Field("NumCpus")
                    .WithLabel("Number of CPUs").WithType(typeof(short))
                    .WithFilter("Summary.Hardware.NumCpuPkgs").WithFilterOperator(NumberOperators).WithFilterType(typeof(short)),
                Field("NumCpuThreads")
                    .WithLabel("Number of CPU Threads").WithType(typeof(short))
                    .WithFilter("Summary.Hardware.NumCpuThreads").WithFilterOperator(NumberOperators).WithFilterType(typeof(short)),
                Field("NumNics")
                    .WithLabel("Number of Network Cards").WithType(typeof(short))
                    .WithFilter("Summary.Hardware.NumNics").WithFilterOperator(NumberOperators).WithFilterType(typeof(short)),
                Field("Datastores").WithLabel("Datastores").WithType(typeof(string)),
                Field("Networks").WithLabel("Networks").WithType(typeof(string))
            });
    }
}
