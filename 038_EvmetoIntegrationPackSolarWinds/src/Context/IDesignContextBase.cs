/*
 * Design-time context that adds, on top of input reading, entry points to begin an input, output
 * or filter definition by name, and to design correlated outputs from a Type.
 */
using System;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public interface IDesignContextBase : IInputContext
    {
        IInputDesigner DesignInput(string name);

        OutputDesigner DesignOutput(string name);

        FilterDesigner DesignFilter(string name);

        void DesignCorrelatedOutputs(Type type);
    }
}
