/*
 * Defines an Orchestrator activity that reads records from a ServiceNow table or view with an
 * encoded query, paging, ordering and a display-value switch. Design adds a table-or-view input
 * and, once a table is chosen, an optional Order By field picker plus the table's field outputs.
 * Execute packs every input into a QueryRecordsCommand and publishes the record count that the
 * context returns.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Query Records", ShowInputs = true, ShowFilters = false)]
    public class QueryRecordsActivity : ServiceNowActivityBase
    {
        /// <summary>
        /// These values mirror the attribute defaults: at most 1000 records, starting at row 0,
        /// ascending order, display values on.
        /// </summary>
        public QueryRecordsActivity()
        {
            Limit = Defaults.RecordLimit;
            FirstRow = 0;
            AscendingOrder = true;
            DisplayValue = true;
        }
        
        [ActivityOutput(Names.ServiceNowTable, "The name of the ServiceNow table.")]
        public string TableName
        {
            get
            {
                return ValueOf(Names.ServiceNowTable).AsString();
            }
        }
        
        /// <summary>
        /// Declared as both input and output, so the query that was sent is published alongside the
        /// results.
        /// </summary>
        [ActivityInput(Names.EncodedQuery)]
        [ActivityOutput(Names.EncodedQuery, "The encoded query used to retrieve records from ServiceNow.")]
        public string EncodedQuery { get; set; }

        [ActivityInput(Names.Limit, Default = Defaults.RecordLimit)]
        public int Limit { get; set; }

        [ActivityInput(Names.FirstRow, Optional = true, Default = 0)]
        public int FirstRow { get; set; }

        [ActivityInput(Names.AscendingOrder, Optional = true, Default = true)]
        public bool AscendingOrder { get; set; }

        [ActivityInput(Names.DisplayValue, Optional = true, Default = true)]
        public bool DisplayValue { get; set; }
        
        /// <summary>
        /// Order By has no input attribute; it exists only as a designer input added in Design, so
        /// its value is looked up by name in the captured inputs.
        /// </summary>
        [ActivityOutput(Names.OrderBy)]
        public string OrderBy
        {
            get
            {
                return ValueOf(Names.OrderBy).AsString();
            }
        }

        [ActivityOutput(Names.RecordCount, "The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput(Names.ServiceNowTable).WithTableOrViewBrowser().WithRedesign();

            // Order By and the outputs both depend on the table's fields, so nothing more is added
            // until a table is named.
            if (TableName.IsNullOrEmpty())
                return;

            // The field picker is scoped to the chosen table, and the input is optional, leaving
            // OrderBy empty when it is not set.
            context.AddInput(Names.OrderBy).NotRequired().WithFieldBrowser(TableName);
            context.AddOutputsForTable(TableName);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty(Names.ServiceNowTable);
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new QueryRecordsCommand()
            {
                TableName = TableName,
                EncodedQuery = EncodedQuery,
                Limit = Limit,
                FirstRow = FirstRow,
                OrderBy = OrderBy,
                AscendingOrder = AscendingOrder,
                DisplayValue = DisplayValue
            };

            // The context both runs the query and returns the count that becomes the Record count
            // output.
            RecordCount = context.GetRecords(command);
        }
    }
}
