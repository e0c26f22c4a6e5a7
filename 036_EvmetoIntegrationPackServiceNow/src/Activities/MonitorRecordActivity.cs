/*
 * Orchestrator monitor activity that watches a ServiceNow table for new or changed records. Design
 * adds a table picker and, once a table is chosen, adds filters and outputs for that table plus a
 * record count. Validate requires the table name and at least one of the two monitor flags.
 * Execute packs the table, interval and flags into a MonitorRecordsCommand, hands it to the
 * execute context and publishes the count it returns.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Monitor Records", ShowFilters = true, ShowInputs = true)]
    [Microsoft.SystemCenter.Orchestrator.Integration.ActivityMonitor]
    public class MonitorRecordActivity : ServiceNowActivityBase
    {
        /// <summary>
        /// The default here is 15 seconds, which differs from Defaults.MonitorInterval (30).
        /// </summary>
        private const int DefaultPollingIntervalInSeconds = 15;

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Table Name", Description = "The name of the ServiceNow table.")]
        public string TableName
        {
            get { return ValueOf("Table Name").AsString(); }
        }

        /// <summary>
        /// Polling interval in seconds, copied unchanged into the command; its attribute default is
        /// DefaultPollingIntervalInSeconds.
        /// </summary>
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Monitor Interval", Default = DefaultPollingIntervalInSeconds)]
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Monitor Interval", Description = "The monitor polling interval in seconds.")]
        public int MonitorInterval { get; set; }

        /// <summary>
        /// Both triggers default to true, and Validate rejects the combination where both are
        /// false.
        /// </summary>
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Monitor New Records", Default = true)]
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Monitor New Records", Description = "Indicates whether to monitor new records.")]
        public bool MonitorNewRecords { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Monitor Updated Records", Default = true)]
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Monitor Updated Records", Description = "Indicates whether to monitor updated records.")]
        public bool MonitorUpdatedRecords { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Record count", Description = "The number of records that were retrieved.")]
        public int RecordCount { get; private set; }
        
        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name").WithTableBrowser().WithRedesign();

            if (TableName.IsNullOrEmpty())
            {
                return;
            }

            // Filters are built for the chosen table, and the class attribute sets ShowFilters so
            // the designer displays them.
            context.AddFiltersForTable(TableName);
            context.AddOutputsForTable(TableName);
            context.AddOutput("Record count").AsNumber().WithDescription("The number of records that were found.");
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");

            // Turning off both triggers leaves nothing to watch, so this throws. Because the base
            // Execute calls Validate before any client factory is created, no connection is made
            // in that case.
            if (!MonitorNewRecords && !MonitorUpdatedRecords)
            {
                throw ExceptionFactory.MissingMonitorTriggerException();
            }
        }


        protected override void Execute(ExecuteContext context)
        {
            var command = new MonitorRecordsCommand
            {
                TargetName = TableName,
                MonitorInterval = MonitorInterval,
                MonitorNewRecords = MonitorNewRecords,
                MonitorUpdatedRecords = MonitorUpdatedRecords
            };

            // RecordCount holds whatever MonitorRecords returns for this run.
            RecordCount = context.MonitorRecords(command);
        }
    }
}
