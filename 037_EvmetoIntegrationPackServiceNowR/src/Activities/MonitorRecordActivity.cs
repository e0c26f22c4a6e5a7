/*
 * Defines an Orchestrator monitor activity that polls one ServiceNow table for new or updated
 * records. At design time it always shows a table input, and only once a table name is present
 * does it add the monitor filters, the table's field outputs and a record count output. Validation
 * demands a table name and at least one enabled trigger flag. Execution copies the table, interval
 * and flags into a MonitorRecordsCommand, passes it to the execute context and publishes the count
 * the context returns.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Exceptions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Monitor Records", ShowInputs = true, ShowFilters = true)]
    [ActivityMonitor]
    public class MonitorRecordActivity : ServiceNowActivityBase
    {
        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName
        {
            get
            {
                // The table name is read from the input collection that the base class captures in
                // Execute or Redesign, not from a settable property, so it is only available after
                // one of those has run.
                return ValueOf(Names.ServiceNowTable).AsString();
            }
        }

        /// <summary>
        /// Declared as both input and output under the same label, so the interval used, 15 seconds
        /// unless changed, is published with each result.
        /// </summary>
        [ActivityInput(Names.MonitorInterval, Default = Defaults.MonitorIntervalSeconds)]
        [ActivityOutput(Names.MonitorInterval, "The monitor polling interval in seconds.")]
        public int MonitorInterval { get; set; }

        [ActivityInput(Names.NewRecords, Default = true), ActivityOutput(Names.NewRecords, "Indicates whether to monitor new records.")]
        public bool MonitorNewRecords { get; set; }

        [ActivityInput(Names.UpdatedRecords, Default = true), ActivityOutput(Names.UpdatedRecords, "Indicates whether to monitor updated records.")]
        public bool MonitorUpdatedRecords { get; set; }

        [ActivityOutput(Names.RecordCount, "The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput(Names.ServiceNowTable).WithTableBrowser().WithRedesign();

            // Without a table there are no fields to build filters or outputs from, so the
            // designer shows only the table input.
            if (TableName.IsNullOrEmpty())
                return;

            context.AddFiltersForMonitor(TableName);
            context.AddOutputsForTable(TableName);
            context.AddOutput(Names.RecordCount).AsNumber().WithDescription("The number of records that were found.");
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty(Names.ServiceNowTable);
            
            // With both flags false no record change could ever fire the monitor, so the activity
            // refuses to run instead of polling forever.
            if (!MonitorNewRecords && !MonitorUpdatedRecords)
                throw ExceptionFactory.MissingMonitorTriggerException();
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new MonitorRecordsCommand()
            {
                TargetName = TableName,
                MonitorInterval = MonitorInterval,
                MonitorNewRecords = MonitorNewRecords,
                MonitorUpdatedRecords = MonitorUpdatedRecords
            };

            // The count returned by the context becomes the published Record count output.
            RecordCount = context.MonitorRecords(command);
        }
    }
}
