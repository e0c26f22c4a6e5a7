/*
 * Supplies commands with their run-time environment. The base class wraps the activity request's
 * inputs and filters in an InputContext and forwards every input query to it, while also keeping
 * the response and logger. Subclasses provide the Cisco PI service. ExecuteContext simply returns
 * the instance it was constructed with, which query builders and publishers reach through
 * ctx.Service.
 */
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Cisco.Pi.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain
{
    public abstract class ExecuteContextBase : IExecuteContext
    {
        private readonly IActivityResponse _activityResponse;
        private readonly IInputContext _inputContext;
        private readonly IActivityLogger _logger;

        protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger)
        {
            // Inputs and filters both come from the request, so ActivityFilters here carries the
            // runtime filters that QueryBuilder iterates.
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

        public IRuntimeValue this[string name]
        {
            get { return _inputContext[name]; }
        }

        public IFilterCollection ActivityFilters
        {
            get { return _inputContext.ActivityFilters; }
        }

        public bool IsNullOrEmpty(string name)
        {
            return _inputContext.IsNullOrEmpty(name);
        }

        public abstract ICiscoPiService Service { get; }
    }

    public class ExecuteContext : ExecuteContextBase
    {
        private readonly ICiscoPiService _service;

        /// <summary>
        /// The service instance is fixed for this context's lifetime, so Service always returns it.
        /// </summary>
        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger, ICiscoPiService service)
            : base(activityRequest, activityResponse , logger)
        {
            _service = service;
        }

        public override ICiscoPiService Service
        {
            get { return _service; }
        }
    }
}
