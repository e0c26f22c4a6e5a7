/*
 * Inserts one record into a chosen ServiceNow table. Design adds the table picker. After a table
 * is chosen, it adds the insert inputs for that table and a Sys ID string output. Validate
 * requires the table name, and Execute passes only that name to InsertRecord.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Insert Record", ShowFilters = false)]
    public class InsertRecordActivity : ServiceNowActivityBase
    {
        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName { get { return ValueOf("Table Name").AsString(); } }

        protected override void Design(DesignContext context)
        {
            // Table Name
            context.AddInput("Table Name").WithTableBrowser().WithRedesign();

            // The insert inputs come from the table's fields, so they cannot be added until a
            // table is named.
            if (TableName.IsNullOrEmpty())
                return;

            context.AddInputsForInsert(TableName);

            context.AddOutput("Sys ID").AsString();
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
        }

        protected override void Execute(ExecuteContext context)
        {
            context.InsertRecord(TableName);
        }
    }
}
