/*
 * Exposes one node of an SDK snapshot tree. CreateTime converts the stored time to local time
 * through CreateTimeUtc. IsCurrent and ParentMor are plain settable values that the caller fills,
 * since nothing here sets them.
 */
using System;
using VMware.Vim;
   
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public class VsphereVmSnapshot : VsphereObject, IVsphereVmSnapshot
    {
        private readonly VirtualMachineSnapshotTree _snapshot;

        public VsphereVmSnapshot(VirtualMachineSnapshotTree snapshot)
        {
            _snapshot = snapshot ?? throw new ArgumentNullException(nameof(snapshot));
        }

        public string Mor => _snapshot.Snapshot?.ToString();
        public string BackupManifest => _snapshot.BackupManifest;
        public DateTime CreateTime => CreateTimeUtc.ToLocalTime();
        public DateTime CreateTimeUtc => _snapshot.CreateTime;
        public string Description => _snapshot.Description;
        public int Id => _snapshot.Id;
        public string Name => _snapshot.Name;
        public bool Quiesced => _snapshot.Quiesced;
        public string VmMor => _snapshot.Vm?.ToString();

        /// <summary>
        /// Gives the name of the recorded power-state enum value.
        /// </summary>
        public string PowerState => _snapshot?.State.ToString();

        public bool IsCurrent { get; set; }

        public string ParentMor { get; set; }
    }
}
