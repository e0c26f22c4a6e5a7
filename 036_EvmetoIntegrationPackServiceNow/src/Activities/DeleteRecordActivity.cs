/*
 * Defines an Orchestrator activity that deletes one ServiceNow record. The designer shows a table
 * browser for the table input, and validation requires both the table and the Sys ID. Execution
 * passes both values to the execute context, which resolves the table's system name before it
 * issues the delete.
 */
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Activity("Delete Record", ShowFilters = false)]
    public class DeleteRecordActivity : ServiceNowActivityBase
    {
        [ActivityInput("Table Name")]
        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName { get; set; }

        [ActivityInput("Sys ID")]
        [ActivityOutput("Sys ID", "The Sys ID of the record that was deleted.")]
        public string SysId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name")
                .WithTableBrowser();
        }

        public override void Validate(Data.IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
            validate.IsNotNullOrEmpty("Sys ID");
        }

        protected override void Execute(ExecuteContext context)
        {
            // The table input may hold a display label, and the context converts it to the system
            // name before deleting.
            context.DeleteRecord(TableName, SysId);
        }
    }
}
