/*
 * Runtime context that answers every input and filter query through an InputContext built from the
 * activity request, and keeps the activity response for callers.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public abstract class ExecuteContextBase : IExecuteContextBase, IInputContext
    {
        private readonly IInputContext _inputContext;

        protected ExecuteContextBase(
            IActivityRequest activityRequest,
            IActivityResponse activityResponse)
        {
            // Passing the whole request gives the inner context both the inputs and the filters,
            // so ActivityFilters is populated here, unlike in DesignContextBase.
            _inputContext = new InputContext(activityRequest);
            ActivityResponse = activityResponse;
        }

        public IActivityResponse ActivityResponse { get; }

        public bool ContainsInput(string name)
        {
            return _inputContext.ContainsInput(name);
        }

        public IRuntimeValue GetInputValue(string name)
        {
            return _inputContext.GetInputValue(name);
        }

        public bool IsNullOrEmpty(string name)
        {
            return _inputContext.IsNullOrEmpty(name);
        }

        public IRuntimeValue this[string name] => _inputContext[name];

        public IFilterCollection ActivityFilters
        {
            get { return _inputContext.ActivityFilters; }
        }
    }
}
