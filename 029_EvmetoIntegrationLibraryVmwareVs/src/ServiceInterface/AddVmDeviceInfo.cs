/*
 * Input for adding devices to the VM named by VmMor. The disk, CD/DVD and NIC detail objects start
 * empty and can be filled in but not replaced.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class AddVmDeviceInfo
    {
        public AddVmDeviceInfo(string vmMor)
        {
            VmMor = vmMor;
            DiskDriveInfo = new DiskDriveInfo();
            CdDvdDriveInfo = new CdDvdDriveInfo();
            NicInfo = new NicInfo();
        }

        public string VmMor { get; private set; }
        public DiskDriveInfo DiskDriveInfo { get; }
        public CdDvdDriveInfo CdDvdDriveInfo { get; }
        public NicInfo NicInfo { get; }
    }
}
