/*
 * Declares the fields of a resource pool, sorted by label once at type initialization. The owner
 * and parent IDs filter as MoRef on Owner and Parent, and the name uses the string operators.
 * OwnerType, ParentType and IsVirtualApp carry no filter.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class ResourcePool : ObjectInfo
    {
        internal new static IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("Mor").WithLabel("Resource Pool ID").WithType(typeof(string)),
                Field("Name")
                    .WithLabel("Resource Pool Name").WithType(typeof(string))
                    .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("OwnerMor")
                    .WithLabel("Owner ID").WithType(typeof(string))
                    .WithFilter("Owner").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("OwnerType").WithLabel("Owner Type").WithType(typeof(string)),
                Field("ParentMor")
                    .WithLabel("Parent ID").WithType(typeof(string))
                    .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("ParentType").WithLabel("Parent Type").WithType(typeof(string)),
                Field("IsVirtualApp").WithLabel("Is Virtual App").WithType(typeof(bool))
            });
    }
}
