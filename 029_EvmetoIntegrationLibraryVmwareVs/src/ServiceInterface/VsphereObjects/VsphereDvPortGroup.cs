/*
 * Exposes a distributed port group's reference, key, name and owning switch reference as strings.
 * Name and switch come from Config, so both are null when Config is absent.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereDvPortGroup : VsphereObject, IVsphereDvPortGroup
    {
        private readonly DistributedVirtualPortgroup _portGroup;

        public VsphereDvPortGroup(DistributedVirtualPortgroup portGroup)
        {
            // Null is rejected up front so the members can dereference the wrapped object
            // directly.
            if (portGroup == null)
            {
                throw new ArgumentNullException(nameof(portGroup));
            }
            _portGroup = portGroup;
        }

        public string Mor => _portGroup.MoRef?.ToString();
        public string Name => _portGroup.Config?.Name;
        public string Key => _portGroup.Key;

        public string DvSwitchMor => _portGroup.Config?.DistributedVirtualSwitch?.ToString();

        public static string[] Properties =
        {
             "Key"
            ,"Config.Name"
            ,"Config.DistributedVirtualSwitch"
        };
    }
}
