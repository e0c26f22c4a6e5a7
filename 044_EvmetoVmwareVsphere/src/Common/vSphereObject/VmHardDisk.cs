using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///  Represents vSphere hard disk properties
    /// </summary>
    internal class VmHardDisk : ObjectInfo
    {
        /// <summary>
        /// List should be maintained in alphabetical order, and each property should be declared in
        /// <see cref="IVsphereHardDiskDevice"/> and its SOAP equivalent. Where <see cref="FieldInfo.Name"/> has a different 
        /// value to <see cref="FieldInfo.Label"/> do not externalise the column.
        /// 
        /// "declaredTypeName" : "Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects.IVsphereHardDiskDevice",
        /// "soapTypeName" : "VirtualDisk"
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(new List<FieldInfo>
        {
            Field("Type")                        .WithLabel("Device Type")                     .WithType(typeof(string)),
            Field("BackingType")                 .WithLabel("Backing Type")                    .WithType(typeof(string)),
            Field("Key")                         .WithLabel("Key")                             .WithType(typeof(int)),
            Field("ControllerKey")               .WithLabel("Controller Key")                  .WithType(typeof(int)),
            Field("UnitNumber")                  .WithLabel("Unit Number")                     .WithType(typeof(int)),
            Field("Connected")                   .WithLabel("Connected")                       .WithType(typeof(bool)),
            Field("StartConnected")              .WithLabel("Start Connected")                 .WithType(typeof(bool)),
            Field("AllowConnectGuestControl")    .WithLabel("Allow Connect Guest Control")     .WithType(typeof(bool)),
            Field("ConnectStatus")               .WithLabel("ConnectStatus")                   .WithType(typeof(string)),
            Field("Label")                       .WithLabel("Label")                           .WithType(typeof(string)),
            Field("Summary")                     .WithLabel("Summary")                         .WithType(typeof(string)),
            Field("CapacityInBytes")             .WithLabel("Capacity (Bytes)")                .WithType(typeof(long)),
            Field("DiskMode")                    .WithLabel("Disk Mode")                       .WithType(typeof(string)),
            Field("DiskObjectId")                .WithLabel("Disk Object ID")                  .WithType(typeof(string)),
            Field("DiskType")                    .WithLabel("Disk Type")                       .WithType(typeof(string)),
            Field("Uuid")                        .WithLabel("UUID")                            .WithType(typeof(string)),
            Field("BackingDeviceName")           .WithLabel("Backing Device Name")             .WithType(typeof(string)),
            Field("BackingObjectId")             .WithLabel("Backing Object ID")               .WithType(typeof(string)),
            Field("DatastoreMor")                .WithLabel("Datastore ID")                    .WithType(typeof(string)),
            Field("FileName")                    .WithLabel("File Name")                       .WithType(typeof(string)),
            Field("Provision")                   .WithLabel("Disk Provision")                  .WithType(typeof(string)),
            Field("CompatibilityMode")           .WithLabel("Compatibility Mode")              .WithType(typeof(string))
        });
    }
}
