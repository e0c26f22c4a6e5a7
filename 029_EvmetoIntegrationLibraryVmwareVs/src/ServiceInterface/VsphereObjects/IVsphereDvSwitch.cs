namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Distributed switch view; Uuid comes from the Config.Uuid path.
    /// </summary>
    public interface IVsphereDvSwitch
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
        /// Uuid
        /// </summary>
        string Uuid { get; }
    }
}
