/*
 * Carries target locations for moving a virtual machine as reference strings. The constructor
 * creates the disk entry list empty, so callers add to it instead of assigning it.
 */
using System.Collections.Generic;
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class MoveVmInfo
    {
        public MoveVmInfo()
        {
            DiskDriveInfo = new List<DiskDriveInfo>();
        }

        public IList<DiskDriveInfo> DiskDriveInfo { get; }
        public string VmMor { get; set; }
        public string FolderMor { get; set; }
        public string ResPoolMor { get; set; }
        public string DatastoreMor { get; set; }
        public string HostMor { get; set; }
    }
}
