/*
 * Run-time context. It inherits input access and the Ivanti service and metadata, and adds
 * conversion of field metadata and runtime values into request data.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public interface IExecuteContext : IExecuteContextBase, IInputContext, IIvantiContext
    {
        Dictionary<string, object> BuildInputData(IList<Field> inputs);
        object GetInputValue(Field field, IRuntimeValue rtv);
        object GetFilterValue(Field field, IRuntimeValue rtv);
    }

    /// <summary>
    /// The parts every run needs: the Orchestrator response and the logger.
    /// </summary>
    public interface IExecuteContextBase : IInputContext
    {
        IActivityResponse ActivityResponse { get; }
        ILogger Logger { get; }
    }
}
