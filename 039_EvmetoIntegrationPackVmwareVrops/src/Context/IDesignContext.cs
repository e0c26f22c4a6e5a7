using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    /// <summary>
    /// Design-time context joining the shared base and input contexts with access to the vROps
    /// service.
    /// </summary>
    public interface IDesignContext : IDesignContextBase, Evmeto.Common.Integration.Activity.Context2.IInputContext
    {
        IVropsService Service { get; }
    }
}
