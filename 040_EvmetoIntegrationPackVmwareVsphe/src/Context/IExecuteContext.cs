using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    /// <summary>
    /// Interface for Execute Context.
    /// </summary>
    public interface IExecuteContext : IExecuteContextBase
    {
        /// <summary>
        /// Perform initialization.
        /// </summary>
        /// <param name="service">Vsphere service implementation.</param>
        void Initialize(IVsphereService service);

        /// <summary>
        /// Property for the Vsphere service.
        /// </summary>
        IVsphereService Service { get; }

        /// <summary>
        /// Property for the Vsphere VM domain.
        /// </summary>
        IVmDomain VmDomain { get; }

        /// <summary>
        /// Property for the Vsphere object domain.
        /// </summary>
        IVsphereObjectDomain VsphereObjectDomain { get; }
    }
}
