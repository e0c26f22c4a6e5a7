/*
 * Lets commands declare inputs, outputs, filters and correlated data on the platform's activity
 * designer. When the designer asks for a redesign, it also answers questions about input values
 * already entered. Without a redesign request there is no input context, so every input reads as
 * absent and empty, and its value is the shared null runtime value.
 */
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{

    public abstract class DesignContextBase : IDesignContextBase
    {

        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // This is null on a first design, and every member below checks for that case instead
            // of failing.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs): null;
        }

        #region IDesignContextBase Members

        public IInputDesigner DesignInput(string name)
        {
            // Whether the input exists and its current value are read before AddInput registers
            // the input. InputDesigner uses both to choose the input's default.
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
            _designer.AddCorellatedData(type);
        }

        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext != null ? _inputContext.GetInputValue(name) : NullRuntimeValue.Instance;
        }

        public bool IsNullOrEmpty(string name)
        {
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name] 
        {
            get
            {
                return _inputContext != null ? _inputContext[name] : NullRuntimeValue.Instance;
            }
        }

        /// <summary>
        /// There is no filter collection at design time, so this returns null rather than an empty
        /// collection.
        /// </summary>
        public IFilterCollection ActivityFilters
        {
            get { return null; }
        }

        #endregion
    }
}
