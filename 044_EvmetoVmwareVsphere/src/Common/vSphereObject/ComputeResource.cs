/*
 * Describes the fields of a compute resource, each with a display label and value type and, for
 * some, a filter path, operator set and filter type. Fields joins three resource-specific entries
 * with CommonFields and returns them sorted by label. Cluster appends the same CommonFields to its
 * own entries.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class ComputeResource : ObjectInfo
    {
        /// <summary>
        /// As a getter rather than a field initializer, this runs after static initialization has
        /// set CommonFields. A static field initializer here would run first in text order and pass
        /// a still-null CommonFields to AddRange.
        /// </summary>
        internal static new IEnumerable<FieldInfo> Fields
        {
            get
            {
                var fields = new List<FieldInfo>
                {
                    Field("Mor").WithLabel("Compute Resource ID").WithType(typeof(string)),

                    Field("Name")
                        .WithLabel("Compute Resource Name").WithType(typeof(string))
                        .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),

                    Field("IsCluster")
                        .WithLabel("Is Cluster").WithType(typeof(bool))
                };
                // AddRange puts CommonFields' entries into this new list, and Sort reorders only
                // this list, so the shared CommonFields keeps its declared order across calls.
                fields.AddRange(CommonFields);
                return Sort(fields);
            }
        }

        /// <summary>
        /// Filter paths name the vSphere property rather than the field: NumCpuCores filters on
        /// Summary.NumCpuCores, and ParentMor and ResourcePoolMor filter on Parent and ResourcePool
        /// with MoRef as the filter type. Datastores, Hosts, Networks, EffectiveCpu and
        /// EffectiveMemory carry no filter.
        /// </summary>
        protected static readonly IEnumerable<FieldInfo> CommonFields = new List<FieldInfo>
        {
            Field("Datastores").WithLabel("Datastores").WithType(typeof(string)),
            Field("EffectiveCpu").WithLabel("Effective CPU").WithType(typeof(int)),
            Field("EffectiveMemory").WithLabel("Effective Memory").WithType(typeof(long)),
            Field("Hosts").WithLabel("Hosts").WithType(typeof(string)),
            Field("Networks").WithLabel("Networks").WithType(typeof(string)),
            Field("NumCpuCores")
                .WithLabel("Number of CPU Cores").WithType(typeof(short))
                .WithFilter("Summary.NumCpuCores").WithFilterOperator(NumberOperators).WithFilterType(typeof(short)),
            Field("NumCpuThreads")
                .WithLabel("Number of CPU Threads").WithType(typeof(short))
                .WithFilter("Summary.NumCpuThreads").WithFilterOperator(NumberOperators).WithFilterType(typeof(short)),
            Field("NumEffectiveHosts")
                .WithLabel("Number of Effective Hosts").WithType(typeof(int))
                .WithFilter("Summary.NumEffectiveHosts").WithFilterOperator(NumberOperators).WithFilterType(typeof(int)),
            Field("NumHosts")
                .WithLabel("Number of Hosts").WithType(typeof(int))
                .WithFilter("Summary.NumHosts").WithFilterOperator(NumberOperators).WithFilterType(typeof(int)),

            Field("ParentMor")
                .WithLabel("Parent ID").WithType(typeof(string))
                .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),

            Field("ResourcePoolMor")
                .WithLabel("Resource Pool ID").WithType(typeof(string))
                .WithFilter("ResourcePool").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),

            Field("TotalCpu")
                .WithLabel("Total CPU (MHz)").WithType(typeof(int))
                .WithFilter("Summary.TotalCpu").WithFilterOperator(NumberOperators).WithFilterType(typeof(int)),

            Field("TotalMemory")
                .WithLabel("Total Memory (bytes)").WithType(typeof(long))
                .WithFilter("Summary.TotalMemory").WithFilterOperator(NumberOperators).WithFilterType(typeof(long)),
        };
    }
}
