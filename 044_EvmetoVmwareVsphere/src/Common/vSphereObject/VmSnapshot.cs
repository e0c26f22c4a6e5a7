using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///  Represents a vSphere snapshot
    /// </summary>
    internal class VmSnapshot : ObjectInfo
    {
        /// <summary>
        /// List should be maintained in alphabetical order, and each property should be declared in
        /// <see cref="IVsphereSnapshot"/> and its SOAP equivalent.
        /// Where <see cref="FieldInfo.Name"/> has a different value to <see cref="FieldInfo.Label"/> do not externalise the column.
        /// 
        /// "declaredTypeName" : "Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects.IVsphereSnapshot",
        /// "soapTypeName" : "VirtualMachineSnapshotTree"
        /// Tags: snapshots guest quiesced
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(new List<FieldInfo>
        {
            Field("Mor")                      .WithLabel("Snapshot ID")              .WithType(typeof(string)),
            Field("CreateTime")               .WithLabel("Create Time")              .WithType(typeof(DateTime)),
            Field("CreateTimeUtc")            .WithLabel("Create Time (UTC)")        .WithType(typeof(DateTime)),
            Field("Description")              .WithLabel("Description")              .WithType(typeof(string)),
            Field("Id")                       .WithLabel("ID")                       .WithType(typeof(int)),
            Field("Name")                     .WithLabel("Snapshot Name")            .WithType(typeof(string)),
            Field("Quiesced")                 .WithLabel("Quiesced Guest File System").WithType(typeof(bool)),
            Field("VmMor")                    .WithLabel("VM ID")                    .WithType(typeof(string)),
            Field("PowerState")               .WithLabel("Power State")              .WithType(typeof(string)),
            Field("IsCurrent")                .WithLabel("Is Current")               .WithType(typeof(bool)),
            Field("ParentMor")                .WithLabel("Parent ID")                .WithType(typeof(string))
        });
    }
}
