/*
 * Presents a VMware.Vim VirtualMachine through IVsphereVm. Most values come from Summary.Config,
 * while the CPU counts and version come from Config. The getters read the wrapped object on every
 * access, so after Refresh they report whatever it loaded. Refresh asks the library to reload the
 * paths listed in Properties through UpdateViewData.
 */
using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    ///     Wrap VMware.Vim.VirtualMachine instance with a domain specific interface instance.
    /// </summary>
    public class VsphereVm : VsphereObject, IVsphereVm
    {
        public VsphereVm(VirtualMachine vm)
        {
            // Null is rejected so Refresh and the getters can use _vm directly.
            _vm = vm ?? throw new ArgumentNullException(nameof(vm));
        }

        #region properties

        /// <inheritdoc />
        public string Mor => VsphereObject.ToString(_vm.MoRef);

        /// <inheritdoc />
        public string Name => _vm.Name;

        /// <inheritdoc />
        public string ParentMor => VsphereObject.ToString(_vm.Parent);

        /// <inheritdoc />
        public string ResourcePoolMor => VsphereObject.ToString(_vm.ResourcePool);

        /// <inheritdoc />
        public string Datastores => VsphereObject.ToCsv(_vm.Datastore);

        /// <inheritdoc />
        public string Networks => VsphereObject.ToCsv(_vm.Network);

        /// <inheritdoc />
        public string ParentVappMor => VsphereObject.ToString(_vm.ParentVApp);

        /// <inheritdoc />
        public string GuestOs => _vm.Summary?.Config?.GuestFullName;

        /// <inheritdoc />
        public string GuestOsId => _vm.Summary?.Config?.GuestId;

        /// <inheritdoc />
        public string InstanceUuid => _vm.Summary?.Config?.InstanceUuid;

        /// <inheritdoc />
        public int? MemoryMb => _vm.Summary?.Config?.MemorySizeMB;

        /// <inheritdoc />
        public int? NumberOfCpus => _vm.Config?.Hardware?.NumCPU;
        
        /// <inheritdoc />
        public int? NumberOfCoresPerSocket => _vm.Config?.Hardware?.NumCoresPerSocket;

        /// <inheritdoc />
        public int? NumberOfNics => _vm.Summary?.Config?.NumEthernetCards;

        /// <inheritdoc />
        public int? NumberOfVirtualDisks => _vm.Summary?.Config?.NumVirtualDisks;

        /// <inheritdoc />
        public bool? IsTemplate => _vm.Summary?.Config?.Template;

        /// <inheritdoc />
        public string Uuid => _vm.Summary?.Config?.Uuid;

        /// <inheritdoc />
        public string VmxPath => _vm.Summary?.Config?.VmPathName;

        /// <inheritdoc />
        public string Version => _vm.Config?.Version;
        #endregion

        /// <inheritdoc />
        public void Refresh()
        {
            // Updates the wrapped VirtualMachine in place with the listed paths. Because the
            // getters keep no copies, the next read of any of them reflects the update.
            _vm.UpdateViewData(Properties);
        }

        /// <summary>
        /// Paths that Refresh reloads. A getter that reads a new path needs that path added here
        /// for Refresh to bring it up to date.
        /// </summary>
        public static string[] Properties =
        {
            "Name",
            "Parent",
            "ResourcePool",
            "Datastore",
            "Network",
            "ParentVapp",
            "Summary.Config.GuestFullName",
            "Summary.Config.GuestId",
            "Summary.Config.InstanceUuid",
            "Summary.Config.MemorySizeMB",
            "Summary.Config.NumEthernetCards",
            "Summary.Config.NumVirtualDisks",
            "Summary.Config.Template",
            "Summary.Config.Uuid",
            "Summary.Config.VmPathName",
            "Config.Version",
            "Config.Hardware.NumCpu",
            "Config.Hardware.NumCoresPerSocket"
        };

        /// <summary>
        /// The wrapped machine, which is also the object Refresh updates.
        /// </summary>
        private readonly VirtualMachine _vm;
    }
}
