/*
 * Run-time context shared by activity commands. It wraps the activity request in an InputContext
 * and forwards every input query to it, while exposing the response, the logger, and a Service
 * that subclasses must supply. Because all input access goes through InputContext, a missing input
 * reads as its null value instead of throwing.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Service;
    using Common.Integration.Activity.Log;

    public abstract class ExecuteContextBase : IExecuteContext, IInputContext, INagiosXiExecuteContext
    {
        private readonly IActivityResponse _activityResponse;
        private readonly IInputContext _inputContext;
        private readonly IActivityLogger _logger;

        public abstract INagiosApiService Service { get; }

        protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger)
        {
            // Filters come from the same request, so ActivityFilters is null only when the request
            // supplies no filter collection.
            _inputContext = new InputContext(activityRequest);
            _activityResponse = activityResponse;
            _logger = logger;
        }
        public IActivityResponse ActivityResponse
        {
            get { return _activityResponse; }
        }
        public IActivityLogger Logger
        {
            get { return _logger; }
        }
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

        public IRuntimeValue this[string name]
        {
            get { return _inputContext[name]; }
        }

        public IFilterCollection ActivityFilters
        {
            get { return _inputContext.ActivityFilters; }
        }
    }
}
