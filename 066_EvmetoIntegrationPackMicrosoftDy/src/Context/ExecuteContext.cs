/*
 * Gives run-time activity code the request's inputs and filters, the response to write to and a
 * logger. ExecuteContext adds the Dynamics service, its request service and entity details from
 * the shared EntityCache.
 */
namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    using global::Microsoft.SystemCenter.Orchestrator.Integration;
	using IntegrationLibrary.Microsoft.Dynamics.Service;
	using IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;

	public abstract class ExecuteContextBase : IExecuteContextBase
    {
        private readonly IInputContext _inputContext;

		protected ExecuteContextBase(IActivityRequest activityRequest, IActivityResponse activityResponse,
			ILogger logger)
        {
            // The request's inputs and filters are both wrapped, so ActivityFilters returns the
            // request's filters and every input query is delegated without a null check.
            _inputContext = new InputContext(activityRequest);
            ActivityResponse = activityResponse;
            Logger = logger;
        }

        public IActivityResponse ActivityResponse { get; }


        public ILogger Logger { get; }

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

	    public IFilterCollection ActivityFilters => _inputContext.ActivityFilters;
    }

	public class ExecuteContext : ExecuteContextBase, IExecuteContext
	{
		public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger, IDynamicsService service)
			: base(activityRequest, activityResponse, logger)
		{
			Service = service;
		}

		public IDynamicsService Service { get; }

		/// <summary>
		/// Read from Service on each access rather than stored.
		/// </summary>
		public IRequestService RequestService => Service.RequestService;

		public IEntityInfo EntityDetails(string displayName)
		{
			return EntityCache.Instance.GetEntityDetails(Service, displayName);
		}
	}
}
