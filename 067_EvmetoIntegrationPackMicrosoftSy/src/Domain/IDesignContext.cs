/*
 * Context for an activity's design step: on top of the shared input context, it hands back a
 * designer for a named input and the Orchestrator output and filter objects for a named output or
 * filter.
 */
using Evmeto.Common.PowerShellFramework.Context;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain {
    public interface IDesignContext : IInputContext {
        DesignContext.InputDesigner DesignInput(string name);
        global::Microsoft.SystemCenter.Orchestrator.Integration.IActivityOutput DesignOutput(string name);
        global::Microsoft.SystemCenter.Orchestrator.Integration.IActivityFilter DesignFilter(string name);
    }
}
