/*
 * Wraps an Orchestrator activity designer so activity classes can declare inputs, outputs,
 * correlated data and filters. It also answers questions about inputs that already exist when an
 * activity is being redesigned. Declarations go straight to the designer, and input queries pass
 * through to an InputContext built from the redesign request's inputs. With no redesign request
 * that context is null, and every query reports an absent input instead of failing.
 */
using System;
using Evmeto.Common.Integration.Activity;
using Evmeto.Common.Integration.Activity.Null;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.NagiosXi.Service;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public abstract class DesignContextBase : IDesignContext, IInputContext, INagiosXiDesignContext
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputContext _inputContext;

        protected DesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest)
        {
            _designer = designer;
            // Null stands for a first-time design; each pass-through member below checks for it.
            _inputContext = redesignRequest != null ? new InputContext(redesignRequest.RedesignInputs) : null;
        }

        public InputDesigner DesignInput(string name)
        {
            // Bundles the input's earlier state (whether it existed and its value) with the newly
            // added designer input, so the caller can restore prior choices.
            return new InputDesigner(ContainsInput(name), GetInputValue(name), _designer.AddInput(name));
        }

        public void DesignCorrelatedOutputs(Type type)
        {
            _designer.AddCorellatedData(type);
        }

        public IActivityOutput DesignOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        public FilterDesigner DesignFilter(string name)
        {
            return new FilterDesigner(_designer.AddFilter(name));
        }


        #region Pass-through to Input context

        public bool ContainsInput(string name)
        {
            return _inputContext != null && _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            if (_inputContext != null)
                return _inputContext.GetInputValue(name);

            return NullRuntimeValue.Instance;
        }

        public bool IsNullOrEmpty(string name)
        {
            // Without redesign inputs, every input counts as null or empty.
            return _inputContext == null || _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name]
        {
            get
            {
                if (_inputContext != null)
                    return _inputContext[name];

                return NullRuntimeValue.Instance;
            }
        }

        /// <summary>
        /// Null, not an empty collection, when there is no redesign request.
        /// </summary>
        public IFilterCollection ActivityFilters => _inputContext?.ActivityFilters;

        #endregion
    }

    /// <summary>
    /// Thin holder that lets callers set the relation of a filter the designer created.
    /// </summary>
    public class FilterDesigner
    {
        private readonly IActivityFilter _filter;

        public FilterDesigner(IActivityFilter filter)
        {
            _filter = filter;
        }

        public IActivityFilter WithRelations(Relation rel)
        {
            return _filter.WithRelations(rel);
        }
    }

    /// <summary>
    /// Wrapper around the design time context and input context, to make it more testable, and more
    /// suitable for future-proofing by limited use of the pass-through methods
    /// </summary>
    public class DesignContext : DesignContextBase
    {
        private readonly INagiosApiService _service;

        /// <summary>
        /// Chains with a null redesign request, so all inputs read as absent.
        /// </summary>
        public DesignContext(IActivityDesigner designer, INagiosApiService service)
            : this(designer, null, service)
        {
        }

        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, INagiosApiService service)
            : base(designer, redesignRequest)
        {
            _service = service;
        }
    }
}
