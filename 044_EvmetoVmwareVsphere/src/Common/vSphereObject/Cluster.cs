/*
 * Lists the fields shown for a cluster: its own ID and name entries plus the shared
 * compute-resource fields, sorted by label. Unlike ComputeResource, it has no Is Cluster field.
 */
using System.Collections.Generic;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class Cluster : ComputeResource
    {
        internal new static IEnumerable<FieldInfo> Fields
        {
            get
            {
                var fields = new List<FieldInfo>
                {
                    Field("Mor").WithLabel("Cluster ID").WithType(typeof(string)),
                    Field("Name")
                        .WithLabel("Cluster Name").WithType(typeof(string))
                        .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string))
                };
                fields.AddRange(CommonFields);
                // Sorting reorders only this freshly built list, never ComputeResource's
                // CommonFields.
                return Sort(fields);
            }
        }
    }
}
