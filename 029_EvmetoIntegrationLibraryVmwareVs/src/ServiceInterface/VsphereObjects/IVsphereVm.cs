/*
 * Read-only description of one virtual machine: its identifiers, placement, guest operating system
 * and hardware counts. Every member has only a getter.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    public interface IVsphereVm
    {
        string Mor { get; }
        string Name { get; }
        string ParentMor { get; }
        string ResourcePoolMor { get; }
        /// <summary>
        /// Datastores and Networks are each one string, not a collection.
        /// </summary>
        string Datastores { get; }
        string Networks { get; }
        string ParentVappMor { get; }
        string GuestOs { get; }
        string GuestOsId { get; }
        string InstanceUuid { get; }
        /// <summary>
        /// Hardware figures are nullable, so callers must handle null.
        /// </summary>
        int? MemoryMb { get; }
        int? NumberOfCpus { get; }
        int? NumberOfCoresPerSocket { get; }
        int? NumberOfNics { get; }
        int? NumberOfVirtualDisks { get; }
        bool? IsTemplate { get; }
        string Uuid { get; }
        string VmxPath { get; }
        string Version { get; }
    }
}
