/*
 * Declares the context interfaces that commands receive. At design time a command gets the
 * Autotask service, the metadata and input access. At run time it also gets a logger, plus helpers
 * that turn inputs into entity data and filters for a given entity.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Autotask;
using Evmeto.IntegrationLibrary.Autotask.Metadata;
using Evmeto.IntegrationLibrary.Autotask.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.Integration.Activity.Context2;

namespace Evmeto.IntegrationPack.Autotask.Context
{
    public interface IAutotaskContext
    {
        IAutotaskService Service { get; }

        ILogger Logger { get; }

        AutotaskMetadata Metadata { get; }
    }

    /// <summary>
    /// The Context2 IInputContext is written out in full because this file declares its own
    /// IInputContext with the same simple name. That local interface is not part of either context.
    /// </summary>
    public interface IDesignContext : IDesignContextBase, Evmeto.Common.Integration.Activity.Context2.IInputContext
    {
        IAutotaskService Service { get; }

        AutotaskMetadata Metadata { get; }
    }

    public interface IExecuteContext : IExecuteContextBase, Evmeto.Common.Integration.Activity.Context2.IInputContext, IAutotaskContext
    {
        Dictionary<string, object> BuildInputData(Entity entity);

        List<Filter> BuildFilters(Entity entity);
    }

    public interface IInputContext
    {
        IRuntimeValue this[string name] { get; }
        IFilterCollection ActivityFilters { get; }
        bool ContainsInput(string name);
        IRuntimeValue GetInputValue(string name);
        bool IsNullOrEmpty(string name);
    }
}
