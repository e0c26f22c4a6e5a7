/*
 * Gives activity commands a design-time context for declaring inputs, outputs, filters and
 * correlated data on an Orchestrator activity designer, and for reading values already entered
 * when the activity is redesigned. DesignContextBase forwards each declaration to the wrapped
 * designer and answers input queries from the redesign inputs when there are any. DesignContext
 * adds the Ivanti service and metadata built from a configuration file.
 */
using System;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Evmeto.IntegrationLibrary.Ivanti.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Common.Data;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public abstract class DesignContextBase : IDesignContextBase
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // With no redesign request there are no entered values, so the lookups below report
            // inputs as absent or empty and return NullRuntimeValue.Instance.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
        }

        public IInputDesigner DesignInput(string name)
        {
            // Registers the input on the designer and gives the builder both whether the input
            // already has a redesign value and what that value is.
            return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public IOutputDesigner DesignOutput(string name)
        {
            return new OutputDesigner(_designer.AddOutput(name));
        }

        public IFilterDesigner DesignFilter(string name)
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
            return _inputContext == null ? NullRuntimeValue.Instance : _inputContext.GetInputValue(name);
        }

        public bool IsNullOrEmpty(string name)
        {
            // A missing redesign request counts as empty, the opposite default to ContainsInput
            // returning false.
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name] => _inputContext != null ? _inputContext[name] : NullRuntimeValue.Instance;

        /// <summary>
        /// Design time has no filter values, so reading this property throws NotSupportedException.
        /// </summary>
        public IFilterCollection ActivityFilters => throw new NotSupportedException();
    }

    public class DesignContext: DesignContextBase, IDesignContext
    {
        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, IIvantiService service, string configFilePath)
            : base(designer, redesignRequest)
        {
            // Metadata is built from configFilePath each time a context is constructed.
            IvantiMetadata = IvantiMetadata.Create(configFilePath);
            Service = service;
        }

        public IIvantiService Service { get; }
        
        public IvantiMetadata IvantiMetadata { get; }
    }
}
