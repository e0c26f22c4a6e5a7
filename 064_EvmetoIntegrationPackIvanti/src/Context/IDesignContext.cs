/*
 * Design-time context that combines designer operations with the Ivanti service and metadata,
 * declaring those two members itself instead of inheriting IIvantiContext.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public interface IDesignContext : IDesignContextBase, IInputContext
    {
        IIvantiService Service { get; }
        IvantiMetadata IvantiMetadata { get; }
    }
}
