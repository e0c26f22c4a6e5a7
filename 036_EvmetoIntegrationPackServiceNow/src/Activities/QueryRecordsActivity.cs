/*
 * Orchestrator activity that reads records from a ServiceNow table or database view. Design offers
 * a table-or-view picker. After one is chosen, it adds an optional Order By field picker and the
 * table's outputs. Execute copies the table, encoded query, paging and sort settings into a
 * QueryRecordsCommand, passes it to the execute context and publishes the returned count.
 */
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Query Records", ShowInputs = true, ShowFilters = false)]
    public class QueryRecordsActivity : ServiceNowActivityBase
    {
        /// <summary>
        /// Sets the same starting values as the attribute defaults, and also gives Limit the value
        /// Defaults.RecordLimit (250), which its own attribute does not declare.
        /// </summary>
        public QueryRecordsActivity()
        {
            Limit = Defaults.RecordLimit;
            FirstRow = 0;
            AscendingOrder = true;
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Table Name", Description = "The name of the ServiceNow table.")]
        public string TableName
        {
            get { return ValueOf("Table Name").AsString(); }
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Encoded Query"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Encoded Query", Description = "The encoded query used to retrieve records from ServiceNow.")]
        public string EncodedQuery { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Record Limit", Optional = true)]
        public int Limit { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("First Record", Optional = true, Default = 0)]
        public int FirstRow { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Ascending Order", Optional = true, Default = true)]
        public bool AscendingOrder { get; set; }

        /// <summary>
        /// Order By is added in Design rather than declared with ActivityInput, so it is read from
        /// the input collection. When it is absent, ValueOf yields the null runtime value.
        /// </summary>
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Order By")]
        public string OrderBy
        {
            get { return ValueOf("Order By").AsString(); }
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Record count", Description = "The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name").WithTableOrViewBrowser().WithRedesign();

            if (TableName.IsNullOrEmpty())
            {
                return;
            }

            // NotRequired keeps ordering optional, and the field browser is scoped to the chosen
            // table.
            context.AddInput("Order By").NotRequired().WithFieldBrowser(TableName);
            context.AddOutputsForTable(TableName);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
        }

        protected override void Execute(ExecuteContext context)
        {
            // With the constructor defaults, the command carries Limit 250, FirstRow 0 and
            // AscendingOrder true unless the runbook supplies other values.
            var command = new QueryRecordsCommand
            {
                TargetName = TableName,
                EncodedQuery = EncodedQuery,
                Limit = Limit,
                FirstRow = FirstRow,
                OrderBy = OrderBy,
                AscendingOrder = AscendingOrder
            };

            RecordCount = context.GetRecords(command);
        }
    }
}
