/*
 * Describes one virtual machine snapshot. IsCurrent and ParentMor are the only members with
 * setters, so they can be assigned after the object exists.
 */
using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public interface IVsphereVmSnapshot
    {
        string Mor { get; }
        string BackupManifest { get; }
        /// <summary>
        /// Creation time is given both as CreateTime and as a separate UTC value.
        /// </summary>
        DateTime CreateTime { get; }
        DateTime CreateTimeUtc { get; }
        string Description { get; }
        int Id { get; }
        string Name { get; }
        bool Quiesced { get; }
        string VmMor { get; }
        string PowerState { get; }
        bool IsCurrent { get; set; }
        string ParentMor { get; set; }
    }
}
