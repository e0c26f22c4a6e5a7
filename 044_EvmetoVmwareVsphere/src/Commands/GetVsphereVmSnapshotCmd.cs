/*
 * Lists snapshots, either for one snapshot by its id or for every snapshot of the given virtual
 * machines. The "ByVmId" set can take ids from the pipeline by property name, so objects with a
 * "VM ID" property bind straight to VmId.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.Vmware.Vsphere.Common;
using Service = Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsCommon.Get, "VsphereVmSnapshot",
        DefaultParameterSetName = "ByVmId")]
    [OutputType(typeof(PSObject))]
    public class GetVsphereVmSnapshotCmd : VsphereCmdBase
    {
        #region Parameters

        /// <summary>
        /// The "VM ID" alias lets piped objects with that property name bind here. ValidateNotNull
        /// still allows an empty array, which yields no output.
        /// </summary>
        [Parameter(ParameterSetName = "ByVmId",
            Mandatory = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [Alias("VM ID")]
        public string[] VmId { get; set; }

        /// <summary>
        /// SnapshotId is a single string, so this set fetches exactly one snapshot per call.
        /// </summary>
        [Parameter(ParameterSetName = "BySnapshotId",
            Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string SnapshotId { get; set; }
        #endregion

        protected override void ProcessCmd()
        {
            // Only these two parameter sets exist, so one case always matches and no default
            // branch is reached.
            switch (ParameterSetName)
            {
                case "BySnapshotId":
                    GetSnapshot(SnapshotId);
                    break;
                case "ByVmId":
                    GetSnapshots(VmId);
                    break;
            }
        }

        private void GetSnapshot(string snapshotId)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                var moRef = MoRef.VmSnapshotRef(snapshotId);
                var snapshot = service.Vm.GetVmSnapshot(moRef);

                WriteObject(ToPsObject(snapshot));
            }
        }

        private void GetSnapshots(IEnumerable<string> vmIds)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                foreach (var id in vmIds)
                {
                    var moRef = MoRef.VmRef(id);
                    // Every snapshot of each VM is written as a separate pipeline object, in the
                    // order the service returns them.
                    var snapshots = service.Vm.GetVmSnapshots(moRef);

                    WriteObject(snapshots.Select(ToPsObject), enumerateCollection: true);
                }
            }
        }
        private static PSObject ToPsObject(IVsphereVmSnapshot snapshot)
        {
            return ToPsObject(snapshot, vSphereObject.VmSnapshot.Fields);
        }
    }
}
