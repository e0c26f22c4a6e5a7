using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereDvPortGroup : VsphereObject, IVsphereDvPortGroup
    {
        private readonly DistributedVirtualPortgroup _portgGroup;

        public VsphereDvPortGroup(DistributedVirtualPortgroup portgGroup)
        {
            if (portgGroup == null)
            {
                throw new ArgumentNullException(nameof(portgGroup));
            }
            _portgGroup = portgGroup;
        }

        public string Mor => _portgGroup.MoRef?.ToString();
        public string Name => _portgGroup.Config?.Name;
        public string Key => _portgGroup.Key;

        /// <summary>
        /// The owning switch reference as text, or null when Config was not loaded.
        /// </summary>
        public string DvSwitchMor => _portgGroup.Config?.DistributedVirtualSwitch?.ToString();

        /// <summary>
        /// Property paths to fetch. A getter whose path is missing here reads null.
        /// </summary>
        public static string[] Properties =
        {
             "Key"
            ,"Config.Name"
            ,"Config.DistributedVirtualSwitch"
        };
    }
}
