/*
 * Orchestrator activity that updates one existing record in a ServiceNow table. Design shows a
 * table picker and, after a choice, adds the table's updatable fields as inputs and its fields as
 * outputs. Execute passes the table name and the Sys ID input to the execute context.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Update Record", ShowFilters = false)]
    public class UpdateRecordActivity : ServiceNowActivityBase
    {
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Table Name", Description = "The name of the ServiceNow table.")]
        public string TableName
        {
            get { return ValueOf("Table Name").AsString(); }
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Sys ID")]
        public string SysId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name").WithTableBrowser().WithRedesign();

            if (TableName.IsNullOrEmpty())
            {
                return;
            }

            context.AddInputsForUpdate(TableName);
            context.AddOutputsForTable(TableName);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
            // Sys ID identifies which record to update, so it is required along with the table.
            validate.IsNotNullOrEmpty("Sys ID");
        }

        protected override void Execute(ExecuteContext context)
        {
            context.UpdateRecord(TableName, SysId);
        }
    }
}
