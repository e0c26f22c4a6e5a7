/*
 * Retrieves records from a ServiceNow table or view with paging, ordering and display-value
 * options, and publishes per-table outputs. Design adds the table picker first. Once a table is
 * chosen, it adds an optional order-by field, the table's filters and its outputs. Execute copies
 * the inputs into a GetRecordsCommand, hands it to the context and publishes the record count that
 * comes back.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Get Records", ShowInputs = true)]
    public class GetRecordsActivity : ServiceNowActivityBase
    {
        public GetRecordsActivity()
        {
                // These mirror the attribute defaults, so an instance built without input values
                // still has a usable limit, starts at the first row, sorts ascending and asks for
                // display values.
                Limit = Defaults.RecordLimit;
                FirstRow = 0;
                AscendingOrder = true;
                DisplayValue = true;
        }

        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName { get { return ValueOf("Table Name").AsString(); } }

        [ActivityInput("Record Limit", Default = Defaults.RecordLimit)]
        public int Limit { get; set; }

        [ActivityInput("First Record", Optional = true, Default = 0)]
        public int FirstRow { get; set; }

        [ActivityInput("Ascending Order", Optional = true, Default = true)]
        public bool AscendingOrder { get; set; }

        [ActivityInput("Display Value", Optional = true, Default = true)]
        public bool DisplayValue { get; set; }

        [ActivityOutput("Order By")]
        public string OrderBy { get { return ValueOf("Order By").AsString(); } }

        [ActivityOutput("Record count","The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        protected override void Design(DesignContext context)
        {
            // Table Name
            context.AddInput("Table Name").WithTableOrViewBrowser().WithRedesign();

            // Order By, the filters and the outputs all depend on the table's fields, so nothing
            // more is added while the table is empty.
            if (TableName.IsNullOrEmpty()) 
                return;

            // Order By
            context.AddInput("Order By").NotRequired().WithFieldBrowser(TableName);

            context.AddFiltersForTable(TableName);
            context.AddOutputsForTable(TableName);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
            validate.IsNotNullOrEmpty("Record Limit");
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new GetRecordsCommand
            {
                TableName = TableName,
                Limit = Limit,
                FirstRow = FirstRow,
                OrderBy = OrderBy,
                AscendingOrder = AscendingOrder,
                DisplayValue = DisplayValue
            };

            // RecordCount is whatever GetRecords returns. OrderBy may be empty because its input
            // is not required.
            RecordCount = context.GetRecords(command);
        }
    }
}
