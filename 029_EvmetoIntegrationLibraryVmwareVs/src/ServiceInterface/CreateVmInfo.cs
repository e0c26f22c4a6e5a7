/*
 * Input for creating a new VM: placement references, guest OS id, CPU and memory sizing, and one
 * disk and one NIC. The disk and NIC detail objects start empty and cannot be replaced, and cores
 * are given both as a total and per socket.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class CreateVmInfo
    {
        public CreateVmInfo()
        {
            DiskDriveInfo = new DiskDriveInfo();
            NicInfo = new NicInfo();
        }

        public DiskDriveInfo DiskDriveInfo { get; }
        public NicInfo NicInfo { get; }
        public string VmName { get; set; }
        public string FolderMor { get; set; }
        public string ResPoolMor { get; set; }
        public string DatastoreMor { get; set; }
        public string GuestOsId { get; set; }
        public int TotalNumberOfCores { get; set; }
        public int NumberofCoresPerSocket { get; set; }
        public int MemoryMb { get; set; }
        public string HostMor { get; set; }
    }
}
