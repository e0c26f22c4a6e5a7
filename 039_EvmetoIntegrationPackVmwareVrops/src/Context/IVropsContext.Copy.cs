/*
 * Gives code a vROps service and a logger to work with.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    public interface IVropsContext
    {
        IVropsService Service { get; }

        ILogger Logger { get; }
    }
}
