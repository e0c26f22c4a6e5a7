/*
 * Declares the fields of a datacenter, sorted by label when the type is first used, so the order
 * written here has no effect on the result; "Datacenter ID" ends up before "Datacenter Name", for
 * example. Each ID field holds a managed object reference as a string and filters, typed MoRef, on
 * the property named without the Mor suffix.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    internal class Datacenter : ObjectInfo
    {
        /// <summary>
        /// Unlike ComputeResource's getter, this is a static field, so one sorted list is built
        /// once and shared by every reader. Datastores and Networks carry no filter.
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(
            new List<FieldInfo>
            {
                Field("Mor").WithLabel("Datacenter ID").WithType(typeof(string)),
                Field("Name")
                    .WithLabel("Datacenter Name").WithType(typeof(string))
                    .WithFilter("Name").WithFilterOperator(StringOperators).WithFilterType(typeof(string)),
                Field("ParentMor")
                    .WithLabel("Parent ID").WithType(typeof(string))
                    .WithFilter("Parent").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("Datastores").WithLabel("Datastores").WithType(typeof(string)),
                Field("Networks").WithLabel("Networks").WithType(typeof(string)),
                Field("DatastoreFolderMor")
                    .WithLabel("Datastore Folder ID").WithType(typeof(string))
                    .WithFilter("DatastoreFolder").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("HostFolderMor")
                    .WithLabel("Host Folder ID").WithType(typeof(string))
                    .WithFilter("HostFolder").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("NetworkFolderMor")
                    .WithLabel("Network Folder ID").WithType(typeof(string))
                    .WithFilter("NetworkFolder").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),
                Field("VmFolderMor")
                    .WithLabel("VM Folder ID").WithType(typeof(string))
                    .WithFilter("VmFolder").WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef))
            });
    }
}
