/*
 * Design-time context that registers inputs, outputs, filters and correlated data types on an
 * IActivityDesigner and returns a fluent designer for each. Values from a redesign request are
 * read through an inner InputContext, so DesignInput can seed an input's default from its redesign
 * value. With no redesign request, every input query falls back: no input exists, values are
 * NullRuntimeValue.Instance, every name counts as null or empty, and ActivityFilters is null.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Evmeto.Common.Integration.Activity.Null;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using System;

    public abstract class DesignContextBase : IDesignContextBase, IInputContext
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // Built from the redesign inputs alone, so ActivityFilters stays null here even when a
            // request is given.
            _inputContext = redesignRequest == null ? null : new InputContext(redesignRequest.RedesignInputs);
        }

        public IInputDesigner DesignInput(string name)
        {
            // The existence check and the current value are read before AddInput registers the
            // input, and InputDesigner uses both to choose the default.
            return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public IOutputDesigner DesignOutput(string name)
        {
            return new OutputDesigner(
                _designer.AddOutput(name)
            );
        }

        public IFilterDesigner DesignFilter(string name)
        {
            return new FilterDesigner(
                _designer.AddFilter(name)
            );
        }

        public void DesignCorrelatedOutputs(Type type)
        {
            _designer.AddCorellatedData(type);
        }

        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext != null
                       ? _inputContext.GetInputValue(name)
                       : NullRuntimeValue.Instance;
        }

        public bool IsNullOrEmpty(string name)
        {
            return _inputContext == null ||
                   _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name]
        {
            get
            {
                return _inputContext != null
                           ? _inputContext[name]
                           : NullRuntimeValue.Instance;
            }
        }

        public IFilterCollection ActivityFilters
        {
            get
            {
                return _inputContext != null
                           ? _inputContext.ActivityFilters
                           : null;
            }
        }
    }
}
