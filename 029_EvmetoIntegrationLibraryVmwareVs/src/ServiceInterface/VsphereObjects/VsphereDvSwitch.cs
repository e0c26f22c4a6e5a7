/*
 * Exposes a distributed switch's reference, name and UUID as strings, the last two read from
 * Config and null when it is absent. The constructor rejects null, and Properties names the two
 * Config paths read.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereDvSwitch : VsphereObject, IVsphereDvSwitch
    {
        private readonly DistributedVirtualSwitch _dvSwitch;

        public VsphereDvSwitch(DistributedVirtualSwitch dvSwitch)
        {
            if (dvSwitch == null)
            {
                throw new ArgumentNullException(nameof(dvSwitch));
            }
            _dvSwitch = dvSwitch;
        }

        public string Mor => _dvSwitch.MoRef?.ToString();
        public string Name => _dvSwitch.Config?.Name;
        public string Uuid => _dvSwitch.Config?.Uuid;

        public static string[] Properties =
        {
             "Config.Name"
            ,"Config.Uuid"
        };
    }
}
