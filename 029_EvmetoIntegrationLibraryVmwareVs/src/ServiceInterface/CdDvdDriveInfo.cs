/*
 * Settings for one CD/DVD drive: device key, drive type, ISO path and its datastore, host device
 * path, and power-on connection.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class CdDvdDriveInfo
    {
        public int? DeviceKey { get; set; }
        public string DriveType { get; set; }
        public string IsoFilePath { get; set; }
        public string HostDevicePath { get; set; }
        public string IsoDatastoreMor { get; set; }
        public bool? ConnectAtPowerOn { get; set; }
    }
}
