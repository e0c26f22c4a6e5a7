/*
 * Gives commands their run-time view of an activity: input values read from the request, the
 * response to publish to, and a logger. The base wraps the request in an InputContext once at
 * construction and forwards every input query and the filter collection to it. Each concrete
 * context supplies exactly one back end, either the PowerShell gateway or the SharePoint service.
 * Each throws NotSupportedException for the other back end, so a command must be paired with the
 * matching context type.
 */
using System;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.PowerShellFramework.Context;
using IActivityLogger = Evmeto.Common.Integration.Activity.Log.IActivityLogger;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain
{
    public abstract class ExecuteContextBase : IExecuteContext, IInputContext, IExecuteContextPs, IExecuteContextSp
    {
        private readonly IInputContext _inputContext;
        private readonly IActivityResponse _activityResponse;
        private readonly IActivityLogger _logger;

        protected ExecuteContextBase(IActivityRequest activityRequest,
            IActivityResponse activityResponse,
            IActivityLogger logger)
        {
            // Inputs are captured from the request once here, and every later input call reads
            // this single wrapper.
            _inputContext = new InputContext(activityRequest);
            _activityResponse = activityResponse;
            _logger = logger;
        }

        public abstract IPsGateway PsGateway { get; }
        public abstract ISharePointService SpService { get; }

        /// <summary>
        /// Commands hand this response to their publisher after DoExecute.
        /// </summary>
        public IActivityResponse ActivityResponse => _activityResponse;
        public IActivityLogger Logger => _logger;

        public bool ContainsInput(string name)
        {
            return _inputContext.ContainsInput(name);
        }

        public T GetInputValue<T>(string name)
        {
            return _inputContext.GetInputValue<T>(name);
        }

        public object GetInputValue(string name, Type type)
        {
            return _inputContext.GetInputValue(name, type);
        }

        public bool TryGetInputValue<T>(string name, out T result)
        {
            return _inputContext.TryGetInputValue<T>(name, out result);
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
        /// Unlike the design context, filters are available at run time.
        /// </summary>
        public IFilterCollection ActivityFilters => _inputContext.ActivityFilters;
    }

    public class ExecuteContextPs : ExecuteContextBase
    {
        private readonly IPsGateway _psGateway;

        public ExecuteContextPs(IPsGateway psGateway, IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger)
            : base(activityRequest, activityResponse, logger)
        {
            _psGateway = psGateway;
        }

        public override IPsGateway PsGateway => _psGateway;

        public override ISharePointService SpService => throw new NotSupportedException();
    }

    public class ExecuteContextSp : ExecuteContextBase
    {
        private readonly ISharePointService _spService;

        public ExecuteContextSp(ISharePointService spService, IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger)
            : base(activityRequest, activityResponse, logger)
        {
            _spService = spService;
        }

        public override IPsGateway PsGateway => throw new NotSupportedException();

        public override ISharePointService SpService => _spService;
    }
}
