using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Create a new Vsphere virtual machine snapshot.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.New, "VsphereVmSnapshot")]
    [OutputType(typeof(string))]
    public class NewVsphereVmSnapshotCmd : VsphereCmdBase
    {
        /// <summary>
        /// <para type="description">Virtual machine IDs. Can be IDs of VMs or VM templates.</para>
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        [Alias("VM ID")]
        public string[] VmId { get; set; }

        /// <summary>
        /// <para type="description">Name of the snapshot to create.</para>
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Name { get; set; }

        /// <summary>
        /// <para type="description">Description to add to the snapshot.</para>
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Description { get; set; }

        /// <summary>
        /// <para type="description">If set to true, a dump of the internal state of the virtual machine - basically a memory dump - is included in the snapshot. Memory snapshots consume time and resources, and thus take longer to create. When set to false, the power state of the snapshot is set to powered off</para>
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public SwitchParameter IncludeVmMemory { get; set; } = false;

        /// <summary>
        /// <para type="description">If true and the virtual machine is powered on when the snapshot is taken, VMware Tools is used to quiesce the file system in the virtual machine. This assures that a disk snapshot represents a consistent state of the guest file systems. If the virtual machine is powered off or VMware Tools are not available, the quiesce flag is ignored. If false, quiesce is omitted.</para>
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public SwitchParameter QuiesceGuestFileSystem { get; set; } = false;

        /// <summary>
        /// One CreateVmSnapshotInfo is reused for every VM and only VmRef changes per iteration.
        /// Any per-VM field added later must be reset inside the loop.
        /// </summary>
        protected override void ProcessCmd()
        {
            var snapshotInfo = new CreateVmSnapshotInfo
            {
                SnapshotName = Name,
                SnapshotDescription = Description,
                IncludeVmMemory = IncludeVmMemory,
                QuiesceGuestFileSystem = QuiesceGuestFileSystem,
            };

            // A single service connection is shared by all VMs in this pipeline record. An empty
            // VmId array (allowed by AllowEmptyCollection) creates no snapshots and writes
            // nothing.
            using var service = new VsphereService(ServiceConfig, false);
            foreach (var currentVmId in VmId)
            {
                snapshotInfo.VmRef = MoRef.VmRef(currentVmId);
                // Snapshots are created one VM at a time. A failure on one VM stops the loop, so
                // the VMs processed before it keep their snapshots and their refs have already
                // been written.
                var snapShotMorRef = service.Vm.CreateVmSnapshot(snapshotInfo);
                WriteObject(snapShotMorRef.ToString());
            }
        }
    }
}
