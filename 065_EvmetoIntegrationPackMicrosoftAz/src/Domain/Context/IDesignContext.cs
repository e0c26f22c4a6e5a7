/*
 * Design context: on top of the named input lookups, it offers the AD service and three factories.
 * These describe an input, an output and a filter, each chosen by name.
 */
using IInputContext = Evmeto.Common.PowerShellFramework.Context.IInputContext;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context
{
    public interface IDesignContext : IInputContext
    {
        IAdService AdService { get; }
        DesignContext.InputDesigner DesignInput(string name);
        IActivityOutput DesignOutput(string name);
        IActivityFilter DesignFilter(string name);
    }
}
