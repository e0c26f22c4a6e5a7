/*
 * Designer-side context that creates named input, output and filter designers, and adds correlated
 * outputs from a type.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    public interface IDesignContextBase: IInputContext
    {
        IInputDesigner DesignInput(string name);
        OutputDesigner DesignOutput(string name);
        FilterDesigner DesignFilter(string name);
        void DesignCorrelatedOutputs(Type type);
    }
}
