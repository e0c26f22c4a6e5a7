using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///  Represents a vSphere Virtual Machines
    /// </summary>
    internal class Vm : ObjectInfo
    {
        /// <summary>
        /// List should be maintained in alphabetical order, and each property should be declared in
        /// <see cref="IVsphereVmSummary"/> and its SOAP equivalent. Where <see cref="FieldInfo.Name"/> has a different value to 
        /// <see cref="FieldInfo.Label"/> do not externalise the column.
        /// 
        /// "declaredTypeName" : "Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects.IVsphereTemplateSummary",
        /// "soapTypeName" : "VirtualMachineSummary"
        /// Tags: Datastores GuestOs GuestOsId InstanceUuid IsTemplate MemoryMb NumberOfCoresPerSocket
        ///       NumberOfCpus NumberOfNics NumberOfVirtualDisks ParentMor ParentVappMor ResourcePoolMor Uuid
        ///       Version VmxPath Networks
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(new List<FieldInfo>
        {
            Field("Datastores")                 .WithLabel("Datastores")               .WithType(typeof(string)),
            Field("GuestOs")                    .WithLabel("Guest OS")                 .WithType(typeof(string)),
            Field("GuestOsId")                  .WithLabel("Guest OS ID")              .WithType(typeof(string))
                                                .WithFilter("Summary.Config.GuestId")  .WithFilterOperator(StringOperators).WithFilterType(typeof(string)),

            Field("InstanceUuid")               .WithLabel("Instance UUID")            .WithType(typeof(string))
                                                .WithFilter("Summary.Config.InstanceUuid").WithFilterOperator(IdOperators).WithFilterType(typeof(string)),

            Field("IsTemplate")                 .WithLabel("Is Template")              .WithType(typeof(bool))
                                                .WithFilter("Summary.Config.Template") .WithFilterOperator(BoolOperators).WithFilterType(typeof(bool)),

            Field("MemoryMb")                   .WithLabel("Memory (MB)")              .WithType(typeof(int?)),                                                                                                                                               
            Field("Mor")                        .WithLabel("VM ID")                    .WithType(typeof(string)),

            Field("Name")                       .WithLabel("VM Name")                  .WithType(typeof(string))
                                                .WithFilter("Name")                    .WithFilterOperator(StringOperators).WithFilterType(typeof(string)),

            Field("Networks")                   .WithLabel("Networks")                 .WithType(typeof(string)),
            Field("NumberOfCpus")               .WithLabel("Number of CPUs")           .WithType(typeof(int?)),
            Field("NumberOfCoresPerSocket")     .WithLabel("Number of Cores per Socket").WithType(typeof(int?)),
            Field("NumberOfNics")               .WithLabel("Number of Network Cards")  .WithType(typeof(int?)),
            Field("NumberOfVirtualDisks")       .WithLabel("Number of Virtual Disks")  .WithType(typeof(int?)),

            Field("ParentMor")                  .WithLabel("Parent ID")                .WithType(typeof(string))
                                                .WithFilter("Parent")                  .WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),

            Field("ParentVappMor")              .WithLabel("Parent VApp ID")           .WithType(typeof(string))
                                                .WithFilter("ParentVapp")              .WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),

            Field("ResourcePoolMor")            .WithLabel("Resource Pool ID")           
                                                .WithType(typeof(string)).WithFilter("ResourcePool") .WithFilterOperator(IdOperators).WithFilterType(typeof(MoRef)),

            Field("Uuid")                       .WithLabel("UUID")                     .WithType(typeof(string))
                                                .WithFilter("Summary.Config.Uuid")     .WithFilterOperator(IdOperators).WithFilterType(typeof(string)),

            Field("Version")                    .WithLabel("Version")                  .WithType(typeof(string))
                                                .WithFilter("Config.Version")          .WithFilterOperator(StringOperators).WithFilterType(typeof(string)),

            Field("VmxPath")                    .WithLabel("VMX Path")                 .WithType(typeof(string))
        });
    }
}
