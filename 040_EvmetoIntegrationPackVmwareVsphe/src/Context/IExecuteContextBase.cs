/*
 * Runtime counterpart of the design context: it wraps the activity request's inputs and filters in
 * an InputContext and forwards every input query to it, and also exposes the response to write
 * results to and the logger.
 */
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Context
{
    public interface IExecuteContextBase : IInputContext
    {
        IActivityResponse ActivityResponse { get; }
        ILogger Logger { get; }
    }

    public abstract class ExecuteContextBase : IExecuteContextBase
    {
        private readonly IActivityResponse _activityResponse;
        private readonly IInputContext _inputContext;
        private readonly ILogger _logger;

        protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger)
        {
            // The InputContext constructor reads the request's Inputs and Filters, so a null
            // request fails here at construction.
            _inputContext = new InputContext(activityRequest);
            _activityResponse = activityResponse;
            _logger = logger;
        }

        public IActivityResponse ActivityResponse => _activityResponse;
        public ILogger Logger => _logger;

        public bool ContainsInput(string name) => _inputContext.ContainsInput(name);

        public IRuntimeValue GetInputValue(string name) => _inputContext.GetInputValue(name);

        public bool IsNullOrEmpty(string name) => _inputContext.IsNullOrEmpty(name);

        public IRuntimeValue this[string name] => _inputContext[name];

        /// <summary>
        /// Unlike at design time, these filters come from the request itself, so they can be
        /// non-null.
        /// </summary>
        public IFilterCollection ActivityFilters => _inputContext.ActivityFilters;
    }
}
