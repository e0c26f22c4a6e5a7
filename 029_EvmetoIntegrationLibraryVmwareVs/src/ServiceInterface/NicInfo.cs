/*
 * Holds settings for one network adapter, with nullable fields so any setting can be left unset.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class NicInfo
    {
        public int? DeviceKey { get; set; }
        public string NetworkMor { get; set; }
        public string NicType { get; set; }
        public bool? ConnectAtPowerOn { get; set; }
    }
}
