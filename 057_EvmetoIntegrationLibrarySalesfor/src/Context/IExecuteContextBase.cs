/*
 * Run-time pieces shared by activities: the response that results are published into and a logger.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IExecuteContextBase : IInputContext
    {
        IActivityResponse ActivityResponse { get; }
        ILogger Logger { get; }
    }
}
