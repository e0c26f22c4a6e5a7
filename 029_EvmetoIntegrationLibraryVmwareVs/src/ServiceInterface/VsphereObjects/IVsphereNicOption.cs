namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// One NIC type a guest OS allows; comes from IComputeResService.GetNics.
    /// </summary>
    public interface IVsphereNicOption
    {
        /// <summary>
        /// Type
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Recommended
        /// </summary>
        bool Recommended { get; }

        /// <summary>
        /// Deprecated
        /// </summary>
        bool Deprecated { get; }

        /// <summary>
        /// Connectable
        /// </summary>
        bool Connectable { get; }

        /// <summary>
        /// WakeOnLanSupported
        /// </summary>
        bool? WakeOnLanSupported { get; }

        /// <summary>
        /// MacOptions
        /// </summary>
        string MacOptions { get; }

        /// <summary>
        /// MacOptionDefault
        /// </summary>
        string MacOptionDefault { get; }
    }
}
