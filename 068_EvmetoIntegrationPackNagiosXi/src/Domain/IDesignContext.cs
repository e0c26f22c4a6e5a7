/*
 * Design-time context: reads inputs as IInputContext does, and declares the activity's inputs,
 * outputs, filters and the outputs correlated to a given type.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public interface IDesignContext : IInputContext, INagiosXiDesignContext
    {
        InputDesigner DesignInput(string name);
        IActivityOutput DesignOutput(string name);
        FilterDesigner DesignFilter(string name);

		void DesignCorrelatedOutputs(System.Type type);
    }
}
