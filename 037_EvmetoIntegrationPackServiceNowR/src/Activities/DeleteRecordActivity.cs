/*
 * Deletes one ServiceNow record. Orchestrator fills TableName and SysId from the activity inputs,
 * Validate rejects a run where either is empty, and Execute passes both to the context's
 * DeleteRecord. The same two values are also published as outputs, so later activities can see
 * which record was removed.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Delete Record", ShowFilters = false)]
    public class DeleteRecordActivity : ServiceNowActivityBase
    {
        [ActivityInput("Table Name")]
        [ActivityOutput("Table Name","The name of the ServiceNow table.")]
        public string TableName { get; set; }

        [ActivityInput("Sys ID")]
        [ActivityOutput("Sys ID", "The Sys ID of the record that was deleted.")]
        public string SysId { get; set; }

        protected override void Design(DesignContext context)
        {
            // Table Name
            context.AddInput("Table Name").WithTableBrowser();
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
            validate.IsNotNullOrEmpty("Sys ID");
        }

        protected override void Execute(ExecuteContext context)
        {
            context.DeleteRecord(TableName, SysId);
        }
    }
}
