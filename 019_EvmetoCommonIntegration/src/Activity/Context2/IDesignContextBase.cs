/*
 * Design-time contract: read redesign inputs and get fluent designers for inputs, outputs, filters
 * and correlated output types.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using System;

    public interface IDesignContextBase : IInputContext
    {
        IInputDesigner DesignInput(string name);
        IOutputDesigner DesignOutput(string name);
        IFilterDesigner DesignFilter(string name);
        void DesignCorrelatedOutputs(Type type);
    }
}
