/*
 * Runtime context handed to commands: ExecuteContextBase wraps the request and response, and this
 * class adds the vROps service and the logger that ActivityBase created for the run. It also
 * implements IVropsContext for code that needs only those two.
 */
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using ILogger = Evmeto.IntegrationLibrary.Vmware.Vrops.Service.ILogger;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    public class ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, IVropsService service, ILogger logger) : ExecuteContextBase(activityRequest, activityResponse), IExecuteContext, IVropsContext
    {
        public IVropsService Service { get; } = service;
        public ILogger Logger { get; } = logger;
    }
}
