/*
 * Input for a VM snapshot: target reference, name, description, and whether memory is included and
 * the guest file system quiesced.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class CreateVmSnapshotInfo
    {
        public MoRef VmRef { get; set; }
        public string SnapshotName { get; set; }
        public string SnapshotDescription { get; set; }
        public bool IncludeVmMemory { get; set; }
        public bool QuiesceGuestFileSystem { get; set; }
    }
}
