/*
 * One disk's optional device key, size in megabytes and provisioning mode text.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class DiskDriveInfo
    {
        public int? DeviceKey { get; set; }
        public long DiskSizeMb { get; set; }
        public string DiskProvisioning { get; set; }
    }
}
