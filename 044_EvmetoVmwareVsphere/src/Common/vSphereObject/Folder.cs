/*
 * Declares the fields of a folder, sorted by label once at type initialization. Only Name and
 * ParentMor carry filters; Type, Path and the datacenter name and ID are display only.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class Folder : ObjectInfo
    {
        internal new static IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("Mor").WithLabel("Folder ID").WithType(typeof(string)),
                Field("Name").WithLabel("Folder Name").WithType(typeof(string))
                    .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("ParentMor")
                    .WithLabel("Parent ID").WithType(typeof(string))
                    .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("Type").WithLabel("Type").WithType(typeof(string)),
                Field("Path").WithLabel("Path").WithType(typeof(string)),
                Field("Datacenter").WithLabel("Datacenter Name").WithType(typeof(string)),
                Field("DatacenterMor").WithLabel("Datacenter ID").WithType(typeof(string))
            });
    }
}
