namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects
{
    /// <summary>
    /// One guest OS choice for a compute resource.
    /// </summary>
    public interface IVsphereGuestOs
    {
        /// <summary>
        /// FullName
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Family
        /// </summary>
        string Family { get; }

        /// <summary>
        /// Id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// RecommendedNicCard
        /// </summary>
        string RecommendedNicCard { get; }

        /// <summary>
        /// SupportLevel
        /// </summary>
        string SupportLevel { get; }
    }
}
