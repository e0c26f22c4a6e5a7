namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Standard network view; switches and port groups have separate types.
    /// </summary>
    public interface IVsphereNetwork
    {
        /// <summary>
        /// ManagedObjectReference
        /// </summary>
        string Mor { get; }

        /// <summary>
        /// Name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The ManagedObjectReference of the Parent object (i.e. FolderMor).
        /// </summary>
        string ParentMor { get; }

        /// <summary>
        /// Hosts ManagedObjectReference
        /// </summary>
        string Hosts { get; }

        /// <summary>
        /// Accessible
        /// </summary>
        bool? Accessible { get; }

        /// <summary>
        /// IpPoolName
        /// </summary>
        string IpPoolName { get; }

        /// <summary>
        /// IpPoolId
        /// </summary>
        int? IpPoolId { get; }
    }
}
