/*
 * Declares activity inputs, outputs and filters by name, each returning a fluent designer that
 * sets that item's type.
 */
using System;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public interface IDesignContextBase : IInputContext
    {
        IInputDesigner DesignInput(string name);
        IOutputDesigner DesignOutput(string name);
        IFilterDesigner DesignFilter(string name);

        void DesignCorrelatedOutputs(Type type);
    }
}
