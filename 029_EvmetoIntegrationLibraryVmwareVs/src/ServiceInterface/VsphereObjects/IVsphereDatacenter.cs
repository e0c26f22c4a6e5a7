namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Interface defining methods and properties to extract
    /// all necessary vsphere Datacenter properties.
    /// </summary>
    public interface IVsphereDatacenter
    {
        /// <summary>
        /// Datacenter's ManagedObjectReference.
        /// </summary>
        string Mor { get; }

        /// <summary>
        /// Datacenter's Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Datacenter's Parent ManagedObjectReference.
        /// </summary>
        string ParentMor { get; }
        
        /// <summary>
        /// Datastores ManagedObjectReferences.
        /// </summary>
        string Datastores { get; }

        /// <summary>
        /// Networks ManagedObjectReferences.
        /// </summary>
        string Networks { get; }

        /// <summary>
        /// DatastoreFolder ManagedObjectReferences.
        /// </summary>
        string DatastoreFolderMor { get; }

        /// <summary>
        /// HostFolder ManagedObjectReferences.
        /// </summary>
        string HostFolderMor { get; }

        /// <summary>
        /// NetworkFolder ManagedObjectReferences.
        /// </summary>
        string NetworkFolderMor { get; }

        /// <summary>
        /// VmFolder ManagedObjectReferences.
        /// </summary>
        string VmFolderMor { get; }
    }
}
