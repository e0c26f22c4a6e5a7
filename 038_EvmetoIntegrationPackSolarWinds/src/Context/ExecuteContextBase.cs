/*
 * Holds the inputs of a running activity, its response and its logger. It answers every input
 * query by delegating to an InputContext built from the request's inputs and filters.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public abstract class ExecuteContextBase : IExecuteContextBase
    {
        private readonly IInputContext _inputContext;

        protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger)
        {
            // Unlike the design-time base, this input context is never null. The request itself
            // must be non-null, because its Inputs and Filters are read at once.
            _inputContext = new InputContext(activityRequest);
            ActivityResponse = activityResponse;
            Logger = logger;
        }

        #region IExecuteContextBase Members

        public IActivityResponse ActivityResponse { get; }

        public ILogger Logger { get; }

        public bool ContainsInput(string name) => _inputContext.ContainsInput(name);

        public IRuntimeValue GetInputValue(string name) => _inputContext.GetInputValue(name);

        public bool IsNullOrEmpty(string name) => _inputContext.IsNullOrEmpty(name);

        public IRuntimeValue this[string name] => _inputContext[name];

        public IFilterCollection ActivityFilters => _inputContext.ActivityFilters;
        #endregion
    }
}
