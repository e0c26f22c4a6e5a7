/*
 * Gives a running command its inputs, PowerShell gateway, response and logger. The request is
 * wrapped in an InputContext once, at construction. Every input query is forwarded to that wrapper
 * without the null fallbacks DesignContext uses, so lookups during execution reflect the request's
 * actual values.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using IActivityLogger = Evmeto.Common.Integration.Activity.Log.IActivityLogger;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Domain
{
    /// <summary>
    /// Used at Execute to gain access to various framework elements.
    /// </summary>
    public class ExecuteContext : IExecuteContext, IInputContext
    {
        private readonly IPsGateway _psGateway;
        private readonly IInputContext _inputContext;
        private readonly IActivityResponse _activityResponse;
        private readonly IActivityLogger _logger;

        public ExecuteContext(IPsGateway psGateway, IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger)
        {
            _psGateway = psGateway;
            // Built once here; all the IInputContext members below read from this same wrapper.
            _inputContext = new InputContext(activityRequest);
            _activityResponse = activityResponse;
            _logger = logger;
        }

        /// <summary>
        /// AddRequestParameterByType uses this to run Get-Command when it resolves a parameter's
        /// PowerShell type.
        /// </summary>
        public IPsGateway PsGateway { get { return _psGateway; } }
        /// <summary>
        /// ActivityCommand.Execute passes this response to the publisher returned by DoExecute.
        /// </summary>
        public IActivityResponse ActivityResponse { get { return _activityResponse; } }
        public IActivityLogger Logger { get { return _logger; } }

        public bool ContainsInput(string name)
        {
            return _inputContext.ContainsInput(name);
        }

        public T GetInputValue<T>(string name)
        {
            return _inputContext.GetInputValue<T>(name);
        }

        public object GetInputValue(string name, System.Type type)
        {
            return _inputContext.GetInputValue(name, type);
        }

        public bool TryGetInputValue<T>(string name, out T result)
        {
            return _inputContext.TryGetInputValue(name, out result);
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

        /// <summary>
        /// Unlike DesignContext, which returns null, filters come from the request's inputs.
        /// </summary>
        public IFilterCollection ActivityFilters
        {
            get { return _inputContext.ActivityFilters; }
        }
    }
}
