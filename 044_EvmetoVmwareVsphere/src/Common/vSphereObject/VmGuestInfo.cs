using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///  Represents data gathered from VM guest tools
    /// </summary>
    internal class VmGuestInfo : ObjectInfo
    {
        /// <summary>
        /// List should be maintained in alphabetical order, and each property should be declared in
        /// <see cref="IVsphereGuestInfo"/> and its SOAP equivalent. Where <see cref="FieldInfo.Name"/> has a different 
        /// value to <see cref="FieldInfo.Label"/> do not externalise the column.
        /// 
        /// "declaredTypeName" : "Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects.IVsphereGuestInfo",
        /// "soapTypeName" : "GuestInfo"
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(new List<FieldInfo>
        {
            Field("AppHeartbeatStatus")                .WithLabel("App Heartbeat Status")             .WithType(typeof(string)),
            Field("GuestFamily")                       .WithLabel("Guest Family")                     .WithType(typeof(string)),
            Field("GuestFullName")                     .WithLabel("Guest Full Name")                  .WithType(typeof(string)),
            Field("GuestId")                           .WithLabel("Guest ID")                         .WithType(typeof(string)),
            Field("GuestKernelCrashed")                .WithLabel("Guest Kernel Crashed")             .WithType(typeof(bool)),
            Field("GuestOperationsReady")              .WithLabel("Guest Operations Ready")           .WithType(typeof(bool)),
            Field("GuestState")                        .WithLabel("Guest State")                      .WithType(typeof(string)),
            Field("GuestStateChangeSupported")         .WithLabel("Guest State Change Supported")     .WithType(typeof(bool)),
            Field("HostName")                          .WithLabel("Host Name")                        .WithType(typeof(string)),
            Field("InteractiveGuestOperationsReady")   .WithLabel("Interactive Guest Operations Ready").WithType(typeof(bool)),
            Field("IpAddress")                         .WithLabel("IP Address")                       .WithType(typeof(string)),
            Field("IpV4Address")                       .WithLabel("IPv4 Address")                     .WithType(typeof(string)),
            Field("IpV6Address")                       .WithLabel("IPv6 Address")                     .WithType(typeof(string)),
            Field("ToolsRunningStatus")                .WithLabel("Tools Running Status")             .WithType(typeof(string)),
            Field("ToolsVersion")                      .WithLabel("Tools Version")                    .WithType(typeof(string)),
            Field("ToolsVersionStatus")                .WithLabel("Tools Version Status")             .WithType(typeof(string))
        });
    }
}
