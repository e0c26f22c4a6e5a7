namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Resource pool or vApp view.
    /// </summary>
    public interface IVsphereResPool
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
        /// ParentResPool Mor
        /// </summary>
        string ParentMor { get; }

        /// <summary>
        /// ParentResPool Type
        /// </summary>
        string ParentType { get; }

        /// <summary>
        /// Owner Mor
        /// </summary>
        string OwnerMor { get; }

        /// <summary>
        /// Owner Type
        /// </summary>
        string OwnerType { get; }

        /// <summary>
        /// Whether or not the ResourcePool object represents a vApp.
        /// </summary>
        bool IsVirtualApp { get; }
    }
}
