/*
 * Orchestrator activity that inserts one record into a ServiceNow table. The designer first offers
 * a table picker. After a table is chosen, Redesign adds that table's insertable fields as inputs
 * and its fields as outputs. Execute passes the table name to the execute context, which does the
 * insert.
 */
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Insert Record", ShowFilters = false)]
    public class InsertRecordActivity : ServiceNowActivityBase
    {
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Table Name", Description = "The name of the ServiceNow table.")]
        public string TableName
        {
            get { return ValueOf("Table Name").AsString(); }
        }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name").WithTableBrowser().WithRedesign();

            // The name is empty until a table is picked, and in that state the form shows only the
            // picker.
            if (TableName.IsNullOrEmpty())
            {
                return;
            }

            context.AddInputsForInsert(TableName);
            context.AddOutputsForTable(TableName);
        }

        public override void Validate(Data.IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
        }

        protected override void Execute(ExecuteContext context)
        {
            context.InsertRecord(TableName);
        }
    }
}
