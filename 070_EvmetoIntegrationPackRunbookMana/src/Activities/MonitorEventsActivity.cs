/*
 * Defines a monitor activity that polls for events at a configurable interval and publishes the
 * event count, exposing events as EventData. The shared Monitor instance and the interval are
 * passed to the execution context, which does the polling.
 */
using System;
using Evmeto.IntegrationPack.RunbookManagement.Activities.Context;
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities
{
    [Activity("Monitor Events Activity", ShowFilters = true, ShowInputs = false)]
    [ActivityMonitor]
    public class MonitorEventsActivity : RunbookManagementActivity
    {
        [ActivityOutput("Event Count", "The number of events that were retrieved")]
        public int EventCount { get; private set; }

        [ActivityInput("Polling Interval", Default = 60)]
        public int PollingInterval { get; set; }

        protected override void Design(IDesignContext context)
        {
            context.AddCorrelatedData(typeof(EventData));
        }

        protected override void Execute(IExecutionContext context)
        {
            // Intervals below 15 seconds are rejected before any call is made; for example 10
            // throws, while 15 and the default 60 pass.
            if (this.PollingInterval < 15)
            {
                throw new ApplicationException("The polling interval must be greater than or equal to 15 seconds.");
            }
            
            var monitor = Monitor.Instance;
            this.EventCount = context.MonitorEvents(monitor, this.PollingInterval);            
        }
    }
}
