namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Disk view that adds backing and file details to the device fields.
    /// </summary>
    public interface IVsphereVirtualDisk : IVsphereDevice
    {
        /// <summary>
        /// CapacityInBytes
        /// </summary>
        long? CapacityInBytes { get; }

        /// <summary>
        /// DiskMode
        /// </summary>
        string DiskMode { get; }

        /// <summary>
        /// DiskObjectId
        /// </summary>
        string DiskObjectId { get; }

        /// <summary>
        /// DiskType
        /// </summary>
        string DiskType { get; }

        /// <summary>
        /// Uuid
        /// </summary>
        string Uuid { get; }

        /// <summary>
        /// BackingDeviceName (e.g. /vmfs/volumes/55395e1b-6cbe8ac8-c7dc-00505685000d/SampleVM/SampleVM_4.vmdk)
        /// </summary>
        string BackingDeviceName { get; }

        /// <summary>
        /// BackingObjectId
        /// </summary>
        string BackingObjectId { get; }

        /// <summary>
        /// DatastoreMor (e.g. a1aa9323-d2e68c55-9d2a-0050568583b7 or datastore-3262)
        /// </summary>
        string DatastoreMor { get; }

        /// <summary>
        /// FileName (e.g. [SAMPLE-DS] SampleVM/SampleVM_4.vmdk)
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Provision
        /// </summary>
        string Provision { get; }

        /// <summary>
        /// CompatibilityMode
        /// </summary>
        string CompatibilityMode { get; }
    }
}
