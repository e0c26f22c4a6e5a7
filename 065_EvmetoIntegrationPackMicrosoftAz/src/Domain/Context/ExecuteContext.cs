/*
 * Provides the run-time context for an activity. It exposes the AD service, the response and the
 * logger passed in, and it answers input queries from an `InputContext` built on the request.
 * Unlike the design-time context, the input context is always created here, so every input call is
 * passed straight through to it and its missing-name rules apply.
 */
using IInputContext = Evmeto.Common.PowerShellFramework.Context.IInputContext;
using Microsoft.SystemCenter.Orchestrator.Integration;
using EnsureThat;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService;


namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Context
{
    public class ExecuteContext : IExecuteContext
    {
        private readonly IInputContext _inputContext;

        public ExecuteContext(IAdService adService, IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger)
        {
            AdService = adService;
            // The request supplies both the inputs and the filters; `ActivityFilters` returns the
            // request's filters.
            _inputContext = new InputContext(activityRequest);
            ActivityResponse = activityResponse;
            Logger = logger;
        }

        public IAdService AdService { get; }

        public IActivityResponse ActivityResponse { get; }

        public IActivityLogger Logger { get; }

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
