using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Vmware.Vsphere.Exceptions;
using ExceptionFactory = Evmeto.Vmware.Vsphere.Exceptions.ExceptionFactory;

namespace Evmeto.Vmware.Vsphere.Commands
{
    /// <summary>
    /// <para type="synopsis">Move a Vsphere virtual machine.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Move, "VsphereVm")]
    [OutputType(typeof(string))]
    public class MoveVsphereVmCmd : VsphereCmdBase
    {
        /// <summary>
        /// <para type="description">
        /// Hashtable of output from Get-VariableState.
        /// </para>
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "Default", ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// <para type="description">Vsphere VM ID, eg vm-123</para>
        /// </summary>
        [Parameter(Mandatory = true, ParameterSetName = "ById")]
        [ValidateNotNullOrEmpty]
        public string VmId { get; set; }

        /// <summary>
        /// <para type="description">Id of the destination folder, if this virtual machine is to be moved into a different folder.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public string FolderId { get; set; }

        /// <summary>
        /// <para type="description">Id of the target host to which this virtual machine is to be moved. The host must be a member of the resource pool specified for this operation or which the virtual machine currently belongs to.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public string HostId { get; set; }

        /// <summary>
        /// <para type="description">Id of the target datastore to which this virtual machine is to be moved. Disk is relocated to the specified datastore location. Must specify resource pool and host.</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public string DatastoreId { get; set; }

        /// <summary>
        /// <para type="description">Id of the target resource pool to which this virtual machine is to be moved.</para>
        /// </summary>
        [Parameter(Mandatory = false)]
        public string ResourcePoolId { get; set; }

        /// <summary>
        /// <para type="description">Provisioning of new disks. If not specified, thin provision is used (equivalent to value thin). If there are different values for each new disk on a destination, relocation iterates in respect to the order of specification of the values provided. If the number of values provided is less than the number of new disks on a destination, the last provisioning is used for the rest of the disks. If the number of provisioning values provided is greater than the number of new disks on a destination, the value is being ignored. Provided list's order depends on DriveKey property.  Possible values: ["flat"(create a flat virtual disk Virtual machines on ESX Server 2.x do not have native support for this disk type.), "preallocated"(preallocate all space for the disk upon creation. Possible values:)," thick"(same as flat(preallocated)), " thin"(same as sparseMonolithic), " seSparse"(sparse disk format that provides support for reclaiming disk space on the storage that was previously provisioned for it), " sparse2Gb"(sparse2Gb), " sparseMonolithic"(Default. space for the disk is allocated on demand), " twoGbMaxExtentFlat"(each expansion of the disk is limited to 2GB), " twoGbMaxExtentSparse"(each expansion of the disk is limited to 2GB), " monolithicSparse"(Default. space for the disk is allocated on demand), " monolithicFlat"(preallocate all space for the disk upon creation), " vmfsSparse"(vmfsSparse)," rdm"(create a raw device mapping. The backing device (where the data for the associated disk is stored) must be specified separately. For example, use VirtualDiskRawDiskMappingVer1BackingInfo)," rdmp"(create a raw disk passthrough. The backing device (where the data for the associated disk is stored) must be specified separately. For example, use VirtualDiskRawDiskVer2BackingInfo)]"</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public string DiskProvision { get; set; }

        /// <summary>
        /// <para type="description">The disk drive key to apply to, based on order of selection in the DiskFilename list, or for Move only, target disk drive key to apply to. Comma-separated for multiple drives</para>
        /// </summary>
        [Parameter(Mandatory = false, ParameterSetName = "Default")]
        [Parameter(Mandatory = false, ParameterSetName = "ById")]
        public string DiskDriveKey { get; set; }

        /// <summary>
        /// Dispatches on the parameter set: "ById" takes the VM ID directly, while the default set
        /// reads it from the piped Get-VariableState object.
        /// </summary>
        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                MoveVm(VmId);
                return;
            }

            MoveVm(InputObject);
        }

        private void MoveVm(PSObject inputObject)
        {
            // The piped object must carry a "VM ID" property. A missing property or null value
            // gives null, which ValidateRequiredValue is expected to reject before any service
            // call.
            var vmId = inputObject.Properties["VM ID"]?.Value?.ToString();
            ValidateRequiredValue(nameof(vmId), vmId);

            MoveVm(vmId);
        }

        private void MoveVm(string vmId)
        {
            // At least one destination (folder, resource pool, datastore or host) is required.
            // With none of them set the command fails before a service connection is opened.
            if (FolderId.IsNullOrEmpty() && ResourcePoolId.IsNullOrEmpty() && DatastoreId.IsNullOrEmpty() && HostId.IsNullOrEmpty())
            {
                throw ExceptionFactory.InsufficientMoveVmParameters();
            }

            var moveVmInfo = new MoveVmInfo
            {
                VmMor = vmId,
                FolderMor = FolderId,
                ResPoolMor = ResourcePoolId,
                DatastoreMor = DatastoreId,
                HostMor = HostId
            };

            // Disk provisioning entries are added only when DiskProvision is given. DiskDriveKey
            // alone is ignored.
            if (!DiskProvision.IsNullOrEmpty())
            {
                AddDiskProvisioning(moveVmInfo.DiskDriveInfo, DiskProvision, DiskDriveKey);
            }
            MoveVm(moveVmInfo);

            WriteObject(vmId);
        }

        /// <summary>
        /// Relocation runs before the folder move, so the folder step always sees the VM after its
        /// host, pool and datastore change. If relocation throws, the folder move never happens.
        /// </summary>
        private void MoveVm(MoveVmInfo moveVmInfo)
        {
            using var service = new VsphereService(ServiceConfig, false);

            service.Vm.RelocateVm(moveVmInfo);
            service.Folder.MoveVmIntoFolder(moveVmInfo);
        }

        /// <summary>
        /// Builds one DiskDriveInfo per drive key. Without drive keys it builds a single entry with
        /// no DeviceKey, using the first provisioning value.
        /// </summary>
        private static void AddDiskProvisioning(ICollection<DiskDriveInfo> diskDriveInfo, string diskProvisioning, string diskDriveKey)
        {
            if (diskProvisioning.IsNullOrEmpty())
            {
                return;
            }

            // Split keeps empty entries and does not trim them. For example "thin," yields
            // ["thin", ""].
            var diskProvisions = diskProvisioning.Split(',');

            if (diskDriveKey.IsNullOrEmpty())
            {
                diskDriveInfo.Add(new DiskDriveInfo
                {
                    DiskProvisioning = diskProvisions.First()
                });
                return;
            }

            var diskDriveKeys = diskDriveKey.Split(',');
            for (var i = 0; i < diskDriveKeys.Length; i++)
            {
                var key = diskDriveKeys[i];
                // Values pair up by index. Keys beyond the last value reuse the last value, and
                // extra values are ignored. For example keys "2000,2001,2002" with "thin,thick"
                // give thin/thick/thick, and with "thin,thick,flat" keys "2000,2001" get thin/thick.
                var provision = diskProvisions[Math.Min(i, diskProvisions.Length - 1)];

                diskDriveInfo.Add(new DiskDriveInfo
                {
                    DiskProvisioning = provision.Trim(),
                    DeviceKey = int.Parse(key.Trim())
                });
            }
        }
    }
}
