/*
 * Declares the fields of a datastore with display labels and value types, sorted by label at type
 * initialization. Name and the Summary-based state fields can be filtered, while capacity, free
 * space, uncommitted bytes and hosts are display only.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class Datastore : ObjectInfo
    {
        /// <summary>
        /// The parent field is named Parent here rather than ParentMor, yet it keeps the Parent ID
        /// label and the MoRef filter on Parent used elsewhere. Accessible and MultipleHostAccess
        /// use the two equality operators of BoolOperators, while MaintenanceMode and Type, both
        /// strings under Summary, allow the six string operators.
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("CapacityBytes").WithLabel("Capacity (bytes)").WithType(typeof(long)),
                Field("Mor").WithLabel("Datastore ID").WithType(typeof(string)),
                Field("Name").WithLabel("Datastore Name").WithType(typeof(string))
                    .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("FreeSpaceBytes").WithLabel("Free Space (bytes)").WithType(typeof(long)),
                Field("Hosts").WithLabel("Hosts").WithType(typeof(string)),
                Field("Accessible")
                    .WithLabel("Is Accessible").WithType(typeof(bool))
                    .WithFilter("Summary.Accessible").WithFilterOperator(BoolOperators).WithFilterType(typeof(bool)),
                Field("MaintenanceMode")
                    .WithLabel("Maintenance Mode").WithType(typeof(string))
                    .WithFilter("Summary.MaintenanceMode").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("MultipleHostAccess")
                    .WithLabel("Multiple Host Access").WithType(typeof(bool))
                    .WithFilter("Summary.MultipleHostAccess").WithFilterOperator(BoolOperators).WithFilterType(typeof(bool)),
                Field("Parent").WithLabel("Parent ID").WithType(typeof(string))
                    .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("Type").WithLabel("Type").WithType(typeof(string))
                    .WithFilter("Summary.Type").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("UncommittedBytes").WithLabel("Uncommitted (bytes)").WithType(typeof(long))
            });
    }
}
