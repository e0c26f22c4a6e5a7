/*
 * Runtime contract: read inputs and filters through IInputContext, plus access to the running
 * activity's response.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Evmeto.Common.Integration.Activity.Log;
    using Evmeto.Common.Integration.Activity.Publish;
    using Evmeto.Common.Integration.Verify;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public interface IExecuteContextBase : IInputContext
    {
        IActivityResponse ActivityResponse { get; }

    }
}
