namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// Distributed port group view.
    /// </summary>
    public interface IVsphereDvPortGroup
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
        /// Key
        /// </summary>
        string Key { get; }
        
        /// <summary>
        /// Reference to the switch that owns this port group; pass it to GetDvSwitch.
        /// </summary>
        string DvSwitchMor { get; }
    }
}
