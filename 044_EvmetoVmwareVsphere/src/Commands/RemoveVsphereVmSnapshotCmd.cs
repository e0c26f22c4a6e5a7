using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Remove a Vsphere virtual machine snapshot.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "VsphereVmSnapshot")]
    [OutputType(typeof(string))]
    public class RemoveVsphereVmSnapshotCmd : VsphereCmdBase
    {
        /// <summary>
        /// <para type="description">Virtual machine snapshot IDs.</para>
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [AllowEmptyCollection]
        [Alias("Snapshot ID")]
        public string[] SnapshotId { get; set; }

        /// <summary>
        /// <para type="description">If set to true, all the snapshot's child snapshots are removed as well.</para>
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public SwitchParameter RemoveChildren { get; set; } = false;

        /// <summary>
        /// <para type="description">If set to true, any virtual disk that is part of the snapshot and does not appear in any other snapshot is deleted after committing its contents to its parent. Some parts of the disk containing data that are not part of a snapshot may be merged as well. Set to Null to indicate that you do not want to pass the flag.</para>
        /// </summary>
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public SwitchParameter Consolidate { get; set; } = true;

        protected override void ProcessCmd()
        {
            using var service = new VsphereService(ServiceConfig, false);
            // A switch that was not passed on the command line keeps the property default of true,
            // so true is sent. "-Consolidate:$false" sends false.
            bool? allowSchemaChange = Consolidate.IsPresent;

            // An empty SnapshotId array (allowed by AllowEmptyCollection) deletes nothing.
            // Snapshots are deleted in order, and a failure stops the rest.
            foreach (var snapshotId in SnapshotId)
            {
                var snapshotRef = MoRef.VmSnapshotRef(snapshotId);

                service.Vm.DeleteVmSnapshot(snapshotRef, RemoveChildren, allowSchemaChange);
                WriteObject(snapshotId);
            }
        }
    }
}
