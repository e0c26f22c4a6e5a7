/*
 * Run-time context that serves the Nagios API service given to its constructor, leaving input
 * reading, the response and the logger to ExecuteContextBase.
 */
using Evmeto.Common.Integration.Activity.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.NagiosXi.Service;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public class ExecuteContext : ExecuteContextBase
    {
        private readonly INagiosApiService _service;
        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, IActivityLogger logger, INagiosApiService service) : base(activityRequest, activityResponse, logger)
        {
            _service = service;
        }

        public override INagiosApiService Service
        {
            get { return _service; }
        }
    }
}
