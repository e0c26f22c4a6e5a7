using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.Vmware.Vsphere.Common.vSphereObject
{
    /// <summary>
    ///  Represents vSphere VM status properties
    /// </summary>
    internal class VmStatus : ObjectInfo
    {
        /// <summary>
        /// List should be maintained in alphabetical order.
        /// </summary>
        internal new static IEnumerable<FieldInfo> Fields = Sort(new List<FieldInfo>
        {
            Field("VmGuestOsState")              .WithLabel("VM Guest OS State")           .WithType(typeof(string)),
            Field("VmPowerState")                .WithLabel("VM Power State")              .WithType(typeof(string)),
            Field("VmToolsRunningStatus")        .WithLabel("VM Tools Running Status")     .WithType(typeof(string))
        });
    }
}
