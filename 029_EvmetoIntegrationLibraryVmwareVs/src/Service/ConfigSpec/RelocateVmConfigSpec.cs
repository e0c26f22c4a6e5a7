/*
 * Holds a MoveVmInfo and the VM's current disks so that implicit conversion to
 * VirtualMachineRelocateSpec builds the relocate spec through VmRelocateSpecFactory.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec.Factory;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ConfigSpec
{
    public class RelocateVmConfigSpec
    {
        private readonly MoveVmInfo _info;
        private readonly IEnumerable<VirtualDisk> _vmDisks;

        public RelocateVmConfigSpec(MoveVmInfo info, IEnumerable<VirtualDisk> vmDisks)
        {
            _info = info;
            _vmDisks = vmDisks;
        }

        /// <summary>
        /// Each conversion builds a new spec from the stored values.
        /// </summary>
        public static implicit operator VirtualMachineRelocateSpec(RelocateVmConfigSpec configSpec)
        {
            return configSpec.CreateVmRelocateSpec();
        }

        private VirtualMachineRelocateSpec CreateVmRelocateSpec()
        {
            return VmRelocateSpecFactory.CreateVmRelocateSpec(_info, _vmDisks);
        }
    }
}
