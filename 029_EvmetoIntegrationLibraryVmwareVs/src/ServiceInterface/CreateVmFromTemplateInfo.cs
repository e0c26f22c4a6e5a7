/*
 * Input for cloning a VM from a template: names and placement reference strings, plus a disk list
 * that the relocate spec factory matches against the template's disks. The list starts empty and
 * can be filled but not replaced.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class CreateVmFromTemplateInfo
    {
        public CreateVmFromTemplateInfo()
        {
            DiskDriveInfo = new List<DiskDriveInfo>();
        }

        public IList<DiskDriveInfo> DiskDriveInfo { get; }
        public string VmName { get; set; }
        public string TemplateMor { get; set; }
        public string ResPoolMor { get; set; }
        public string FolderMor { get; set; }
        public string HostMor { get; set; }
        public string DatastoreMor { get; set; }
        public string CustomSpecName { get; set; }
    }
}
