/*
 * Gives run-time code the Ivanti service and its metadata; IExecuteContext inherits it.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public interface IIvantiContext
    {
        IIvantiService Service { get; }
        IvantiMetadata IvantiMetadata { get; }
    }
}
