/*
 * Reads an activity's runtime inputs by wrapping the request in an InputContext, and exposes the
 * response and logger that the caller supplies.
 */
using Evmeto.IntegrationLibrary.Salesforce.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public abstract class ExecuteContextBase : IExecuteContextBase
    {
        private readonly IInputContext _inputContext;
        protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger)
        {
            // The design-time base leaves its input context null when there is no redesign
            // request. Here the request is wrapped unconditionally, so every input member below
            // forwards straight to this context with no null fallback.
            _inputContext = new InputContext(activityRequest);
            ActivityResponse = activityResponse;
            Logger = logger;
        }

        #region IExecuteContextBase Members
        public IActivityResponse ActivityResponse { get; }
        #endregion

        public ILogger Logger { get; }


        #region IInputContext Members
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

        /// <summary>
        /// Filters pass straight through here, whereas the design-time base throws
        /// NotSupportedException for them.
        /// </summary>
        public IFilterCollection ActivityFilters => _inputContext.ActivityFilters;
        #endregion
    }
}
