/*
 * Describes changes to one virtual machine, identified by the reference string given to the
 * constructor. The constructor also creates the disk, CD/DVD and network adapter detail objects,
 * so they are never null.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class UpdateVmInfo
    {
        public UpdateVmInfo(string vmMor)
        {
            VmMor = vmMor;
            DiskDriveInfo = new DiskDriveInfo();
            CdDvdDriveInfo = new CdDvdDriveInfo();
            NicInfo = new NicInfo();
        }
        public string VmMor { get; private set; }
        public DiskDriveInfo DiskDriveInfo { get; }
        public CdDvdDriveInfo CdDvdDriveInfo { get; }
        public NicInfo  NicInfo { get; }
        
        public string VmName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Core counts are nullable and can be left unset, while MemoryMb is not nullable and stays
        /// 0 unless set.
        /// </summary>
        public int? TotalNumberOfCores { get; set; }
        public int? NumberOfCoresPerSocket { get; set; }
        public long MemoryMb { get; set; }
        public string GuestOsId { get; set; }
        
    }
}
