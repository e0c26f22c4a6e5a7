/*
 * Defines the Orchestrator activity that queries a ServiceNow table or view. Designing happens in
 * stages: until a table is chosen only the table input exists, and once one is set the designer
 * adds an Order By field browser plus filters and outputs built from that table's fields. At run
 * time the inputs are packed into a command that the execute context turns into a query, and the
 * number of records published becomes an output.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Activity("Get Records", ShowInputs = true)]
    public class GetRecordsActivity : ServiceNowActivityBase
    {
        /// <summary>
        /// Defaults apply when the optional inputs are omitted: the first 250 records from row 0,
        /// in ascending order.
        /// </summary>
        public GetRecordsActivity()
        {
            Limit = 250;
            FirstRow = 0;
            AscendingOrder = true;
        }

        [ActivityInput("Ascending Order", Optional = true, Default = true)]
        public bool AscendingOrder { get; set; }

        [ActivityInput("First Record", Optional = true, Default = 0)]
        public int FirstRow { get; set; }

        [ActivityInput("Record Limit", Optional = true)]
        public int Limit { get; set; }

        /// <summary>
        /// Read from the raw input values rather than a bound property, because Order By is only
        /// added to the design once a table is known.
        /// </summary>
        [ActivityOutput("Order By")]
        public string OrderBy => ValueOf("Order By").AsString();

        [ActivityOutput("Record count", "The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName => ValueOf("Table Name").AsString();

        public override void Validate(Data.IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
        }

        protected override void Design(DesignContext context)
        {
            // WithRedesign makes the designer run Design again when the table changes, which is
            // how the dependent inputs below appear.
            context.AddInput("Table Name")
                .WithTableOrViewBrowser()
                .WithRedesign();

            // With no table chosen there are no fields to offer, so the design stops after the
            // table input.
            if (TableName.IsNullOrEmpty())
                return;

            context.AddInput("Order By").NotRequired().WithFieldBrowser(TableName);
            context.AddFiltersForTable(TableName);
            context.AddOutputsForTable(TableName);
        }

        protected override void Execute(ExecuteContext context)
        {
            var command = new GetRecordsCommand
            {
                TargetName = TableName,
                Limit = Limit,
                FirstRow = FirstRow,
                OrderBy = OrderBy,
                AscendingOrder = AscendingOrder
            };

            // The count is what the context published, which is at most Limit.
            RecordCount = context.GetRecords(command);
        }
    }
}
