/*
 * Design-time operations that declare inputs, outputs and filters by name, and correlated outputs
 * from a type.
 */
using System;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IDesignContextBase : IInputContext
    {
        IInputDesigner DesignInput(string name);
        OutputDesigner DesignOutput(string name);
        FilterDesigner DesignFilter(string name);
        void DesignCorrelatedOutputs(Type type);
    }
}
