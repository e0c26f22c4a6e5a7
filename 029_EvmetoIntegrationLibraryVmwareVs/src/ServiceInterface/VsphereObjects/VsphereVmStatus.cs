using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.VirtualMachine instance with a domain specific interface for Vm status of a virtual machine.
    /// </summary>
    public class VsphereVmStatus : IVsphereVmStatus
    {
        /// <summary>
        /// Null is rejected; the members below still return null when Runtime or Guest was not
        /// fetched.
        /// </summary>
        public VsphereVmStatus(VirtualMachine vm)
        {
            _vm = vm ?? throw new ArgumentNullException(nameof(vm));
        }

        /// <summary>
        /// The power state enum is turned into its name, for example "poweredOn".
        /// </summary>
        public string VmPowerState => _vm.Runtime?.PowerState.ToString();
        public string VmGuestOsState => _vm.Guest?.GuestState;
        public string VmToolsRunningStatus => _vm.Guest?.ToolsRunningStatus;

        /// <summary>
        /// Only these three paths are needed, to keep the status query small.
        /// </summary>
        public static string[] Properties =
        {
            "Guest.ToolsRunningStatus",
            "Guest.GuestState",
            "Runtime.PowerState"
        };

        private readonly VirtualMachine _vm;
    }
}
