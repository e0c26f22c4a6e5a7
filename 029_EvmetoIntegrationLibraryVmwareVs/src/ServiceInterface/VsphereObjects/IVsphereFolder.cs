using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Interface defining methods and properties to extract
    /// all necessary vsphere Folder properties.
    /// </summary>
    public interface IVsphereFolder
    {
        /// <summary>
        /// Folder's Type (i.e. DatastoreFolder, HostFolder, NetworkFolder, VmFolder).
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Folder's Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Folder's Path (i.e. datacenter vsphere path + folder vsphere path).
        /// </summary>
        /// <example>
        /// Datacenter\ParentFolder\New Folder
        /// </example>
        string Path { get; }

        /// <summary>
        /// Folder's ManagedObjectReference.
        /// </summary>
        string Mor { get; }

        /// <summary>
        /// Folder's Parent ManagedObjectReference.
        /// </summary>
        string ParentMor { get; }

        /// <summary>
        /// Datacenter Name the Folder is situated in.
        /// </summary>
        string Datacenter { get; }

        /// <summary>
        /// Datacenter ManagedObjectReference the folder is situated in.
        /// </summary>
        string DatacenterMor { get; }
    }
}
