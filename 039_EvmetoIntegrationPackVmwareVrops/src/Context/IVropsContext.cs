/*
 * A narrow view of a context holding just the vROps service and its logger; ExecuteContext
 * implements it.
 */
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Evmeto.IntegrationPack.Vmware.Vrops.Domain;
using ILogger = Evmeto.IntegrationLibrary.Vmware.Vrops.Service.ILogger;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    public interface IVropsContext
    {
        IVropsService Service { get; }
        ILogger Logger { get; }
    }
}
