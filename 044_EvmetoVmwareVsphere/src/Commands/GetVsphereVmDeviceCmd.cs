/*
 * Lists the devices of virtual machines, either all devices or only virtual hard disks, depending
 * on DeviceType. VM ids come either directly through VmId or from the "VM ID" property of piped
 * objects. Both paths end in GetById, which picks the fetch by DeviceType.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Exceptions;
using Service = Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.Vmware.Vsphere.Commands
{
    [Cmdlet(VerbsCommon.Get, "VsphereVmDevice",
        DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetVsphereVmDeviceCmd : VsphereCmdBase
    {
        #region Parameters

        [Parameter(ParameterSetName = "Default",
            Mandatory = true,
            ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public PSObject[] InputObject { get; set; }

        /// <summary>
        /// VmId selects the "ById" set. Without it, PowerShell binds piped objects to InputObject
        /// in the default set.
        /// </summary>
        [Parameter(ParameterSetName = "ById",
            Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string[] VmId { get; set; }

        /// <summary>
        /// DeviceType has no parameter set name, so it is mandatory in both sets.
        /// </summary>
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string DeviceType { get; set; }
        #endregion

        protected override void ProcessCmd()
        {
            if (ParameterSetName == "ById")
            {
                GetById(VmId);
            }
            else
            {
                GetByInputObject(InputObject);
            }
        }

        private void GetByInputObject(IEnumerable<PSObject> inputObject)
        {
            var ids = inputObject.Select(o =>
                {
                    // Objects without a "VM ID" property, or with a null value, yield null and are
                    // dropped silently. The query is lazy, so ids are read only as GetById's fetch
                    // loop walks them.
                    var prop = o.Properties["VM ID"];
                    return prop?.Value?.ToString();
                }).Where(id => id != null);

            GetById(ids);
        }

        private void GetById(IEnumerable<string> vmId)
        {
            // The match is case-sensitive. Only "Hard Disk" selects disks; every other value, such
            // as "Network" or "hard disk", lists all devices rather than failing.
            switch (DeviceType)
            {
                case "Hard Disk":
                    GetHardDisk(vmId);
                    break;
                default:
                    GetAll(vmId);
                    break;
            }
        }

        private void GetHardDisk(IEnumerable<string> vmIds)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                // Each VM's disk list is flattened into the output. Nothing marks which VM a disk
                // came from unless the disk fields carry it.
                foreach (var id in vmIds)
                {
                    var moRef = MoRef.VmRef(id);
                    var disks = service.Vm.GetVmVirtualDisks(moRef);

                    WriteObject(disks.Select(ToPsObject), enumerateCollection: true);
                }
            }
        }

        private void GetAll(IEnumerable<string> vmIds)
        {
            using (var service = new Service.VsphereService(ServiceConfig, false))
            {
                foreach (var id in vmIds)
                {
                    var moRef = MoRef.VmRef(id);
                    var devices = service.Vm.GetVmDevices(moRef);

                    WriteObject(devices.Select(ToPsObject), enumerateCollection: true);
                }
            }
        }

        private static PSObject ToPsObject(IVsphereDevice status)
        {
            return ToPsObject(status, vSphereObject.VmDevice.Fields);
        }

        /// <summary>
        /// Disks use their own field list (VmHardDisk), separate from the generic device fields
        /// above.
        /// </summary>
        private static PSObject ToPsObject(IVsphereVirtualDisk info)
        {
            return ToPsObject(info, vSphereObject.VmHardDisk.Fields);
        }
    }
}
