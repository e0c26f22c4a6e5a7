using System;
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    /// <summary>
    /// Design-time context. When there is no redesign request, every input reads as absent and
    /// empty.
    /// </summary>
    public abstract class DesignContextBase : IDesignContextBase
    {
        private readonly IActivityDesigner _designer;

        // IInputContext provides access to inputs specified by the user when in designer
        private readonly IInputContext _inputContext;

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // Without a redesign request there are no user inputs yet, so the input members below
            // fall back to defaults.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
        }

        public IInputDesigner DesignInput(string name)
        {
            // Hands the designer the input's current state, presence and value, so it can decide
            // how to present it.
            return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public OutputDesigner DesignOutput(string name)
        {
            return new OutputDesigner(_designer.AddOutput(name));
        }

        public FilterDesigner DesignFilter(string name)
        {
            return new FilterDesigner(_designer.AddFilter(name));
        }

        public void DesignCorrelatedOutputs(Type type)
        {
            // The AddCorellatedData spelling comes from the Orchestrator designer API.
            _designer.AddCorellatedData(type);
        }

        #region IInputContext Members
        /// <summary>
        /// Determines whether an input with the specified name exists.
        /// </summary>
        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        /// <summary>
        /// Gets the value of the input with the specified name.
        /// Note: Inputs may have had value assigned at Design-time via Design-Input methods
        /// or they may not be specified in advance hence their value can only be runtime data.
        /// </summary>
        public IRuntimeValue GetInputValue(string name)
        {
            if (_inputContext != null)
            {
                return _inputContext.GetInputValue(name);
            }

            // Returns a null-object value rather than null, so callers can use the result without
            // checking it.
            return NullRuntimeValue.Instance;
        }

        /// <summary>
        /// Determines whether an input value is null or empty.
        /// </summary>
        public bool IsNullOrEmpty(string name)
        {
            // Returns true when no input context exists, so design-time code treats every input as
            // empty.
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name]
        {
            get
            {
                if (_inputContext != null)
                {
                    return _inputContext[name];
                }

                return NullRuntimeValue.Instance;
            }
        }

        public IFilterCollection ActivityFilters
        {
            // Filters exist only while the activity runs, so they cannot be read at design time.
            get { throw new NotSupportedException(); }
        }
        #endregion
     }
}
