/*
 * Runs as an Orchestrator monitor that watches for new or updated events of one class and carries
 * its progress between runs. Design and redesign hand off to a design context built from the web
 * service configuration. Each execution reads the inputs and builds an execution context seeded
 * with this instance's last start time and event cache. It runs that context, then copies both
 * values back so the next run resumes from them.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.MonitorEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    [Activity("Monitor Event", ShowFilters = true, ShowInputs = true)]
    [ActivityMonitor]
    public class MonitorEvent : ActivityBase
    {
        /// <summary>
        /// The start time and cached events persist on the instance between executions: they seed
        /// each execution context and are replaced by its values afterwards.
        /// </summary>
        private DateTime _startTime;
        private List<BemEvent> _eventsCache;

        protected override string ActivityName
        {
            get { return "Monitor Event"; }
        }
     
        protected override void DesignActivity(IActivityDesigner designer, string cellName)
        {
            CreateDesignContext().Design(cellName, designer);
        }

        protected override void RedesignActivity(IActivityDesigner designer, IRedesignRequest request, string cellName)
        {
            CreateDesignContext().Redesign(cellName, designer, request);
        }

        private MonitorEventDesignContext CreateDesignContext()
        {
            return new MonitorEventDesignContext(Config.WebServiceConfig);
        }

        public MonitorEvent()
        {
            // Before the first run, monitoring starts from the moment the activity is constructed,
            // in UTC.
            _startTime = DateTime.UtcNow;
            _eventsCache = new List<BemEvent>();
        }

        protected override void ExecuteActivity(IActivityRequest request, IActivityResponse response, IActivityLogger logger, string cellName)
        {
            using (var execContext = CreateExecContext(logger, request.Filters, response))
            {
                var requiredInputs = BuildRequiredInputs(request);

                // The monitor has no optional inputs, so an empty input set is passed.
                execContext.ExecuteActivity(requiredInputs, new ActivityInputs(), ActivityName);

                // Read back inside the using block, before the context is disposed, so the next
                // execution starts where this one stopped.
                _startTime = execContext.StartTime;
                _eventsCache = execContext.EventsCache;
            }
        }

        private MonitorEventExecutionContext CreateExecContext(IActivityLogger logger, IFilterCollection filters, IActivityResponse response)
        {
            var publisher = new DataPublisher(response, IsConfigInput);

            return new MonitorEventExecutionContext(Config.WebServiceConfig, logger, filters, publisher)
            {
                StartTime = _startTime,
                EventsCache = _eventsCache
            };
        }
  
        private MonitorEventInputs BuildRequiredInputs(IActivityRequest request)
        {
            var eventClass = GetInputValueAsString("Event Class", request);
            var monitorNew = GetInputValueAsBool("Monitor New Events", request);
            var monitorUpdated = GetInputValueAsBool("Monitor Updated Events", request);
            var monitorInterval = GetInputValueAsInt32("Monitor Interval (seconds)", request);

            // Cell names, retry delay and query timeout come from configuration, while event
            // class, the two monitor flags and the interval in seconds come from the request.
            return new MonitorEventInputs(Config.PrimaryCellName, Config.BackupCellName, Config.RetryDelay, eventClass, Config.QueryTimeout, monitorNew, monitorUpdated, monitorInterval);
        }
    }
}
