using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Defines methods and properties for extracting vsphere properties relating to Datastores.
    /// </summary>
    public interface IVsphereDatastore
    {
        /// <summary>
        /// Datastore ManagedObjectReference.
        /// </summary>
        string Mor { get; }

        /// <summary>
        /// Datastore Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Parent Datastore ManagedObjectReference.
        /// </summary>
        string Parent { get; }

        /// <summary>
        /// Hosts ManagedObjectReferences.
        /// </summary>
        string Hosts { get; }

        /// <summary>
        /// Datastore Summary, Accessible.
        /// </summary>
        bool? Accessible { get; }

        /// <summary>
        /// Datastore Summary, Capacity Bytes.
        /// </summary>
        long? CapacityBytes { get; }

        /// <summary>
        /// Datastore Summary, FreeSpace Bytes.
        /// </summary>
        long? FreeSpaceBytes { get; }

        /// <summary>
        /// Datastore Summary, MaintenanceMode.
        /// </summary>
        string MaintenanceMode { get; }

        /// <summary>
        /// Datastore Summary, MultipleHostAccess.
        /// </summary>
        bool? MultipleHostAccess { get; }

        /// <summary>
        /// Datastore Summary, Uncommitted.
        /// </summary>
        long? UncommittedBytes { get; }

        /// <summary>
        /// Datastore Summary, Type.
        /// </summary>
        string Type { get; }
    }
}
