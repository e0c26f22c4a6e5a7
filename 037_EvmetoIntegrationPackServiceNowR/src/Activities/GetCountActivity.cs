/*
 * Counts the records in a ServiceNow table or view, using either an encoded query or the
 * activity's filters. Design builds the inputs in steps. The table and Search By inputs are
 * flagged for redesign, and the Search By value read back decides whether an Encoded Query input
 * or the table's filters are added. Execute repeats the same Search By test to choose the matching
 * GetRecordCount overload.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Get Count", ShowInputs = true)]
    public sealed class GetCountActivity : ServiceNowActivityBase
    {
        [ActivityOutput("Table Name","The name of the ServiceNow table.")]
        public string TableName { get { return ValueOf("Table Name").AsString();} }
        [ActivityOutput("Record count","The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        protected override void Design(DesignContext context)
        {
            // Table Name
            context.AddInput("Table Name").WithTableOrViewBrowser().WithRedesign();
            
            // Search Type
            var recordSearchBy = context.GetValue("Search By").AsString();
            // A new activity has no Search By value yet, so it starts in Filters mode and that
            // choice becomes the list's default.
            if (recordSearchBy.IsNullOrEmpty())
                recordSearchBy = "Filters";

            context.AddInput("Search By").WithListBrowser(new[] { "Query", "Filters" }).WithDefaultValue(recordSearchBy).WithRedesign();

            // Ordinal comparison is case-sensitive. Only the exact text "Query" selects the query
            // input, and any other value, such as "query", falls to the filters branch.
            if ( recordSearchBy.Equals( "Query", StringComparison.Ordinal ) )
            {
                // Encoded Query
                context.AddInput("Encoded Query");
            }
            else
            {
                // Filters
                if (TableName.IsNullOrEmpty())
                    return;

                context.AddFiltersForTable(TableName);
            }
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
        }

        protected override void Execute(ExecuteContext context)
        {
            // This must match the test in Design. Any value other than exactly "Query" counts by
            // filters, so the inputs shown and the branch that runs agree.
            if ( context.GetValue("Search By").AsString().Equals( "Query", StringComparison.Ordinal ) )
            {
                var query = context.GetValue("Encoded Query").AsString();
                RecordCount = context.GetRecordCount(TableName, query);
            }
            else
            {
                RecordCount = context.GetRecordCount(TableName, context.Filters);
            }
        }
    }
}
