/*
 * Defines an Orchestrator activity that updates one record, identified by its sys id, in a chosen
 * ServiceNow table. Design adds a table input and, once a table is chosen, the per-table update
 * inputs; Validate requires both table and sys id before the context performs the update.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Update Record", ShowFilters = false)]
    public class UpdateRecordActivity : ServiceNowActivityBase
    {
        [ActivityOutput(Names.ServiceNowTable, "The name of the ServiceNow table.")]
        public string TableName
        {
            get
            {
                return ValueOf(Names.ServiceNowTable).AsString();
            }
        }

        /// <summary>
        /// Also published as an output, so later steps can see which record was updated.
        /// </summary>
        [ActivityInput(Names.SysId),ActivityOutput(Names.SysId)]
        public string SysId { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput(Names.ServiceNowTable).WithTableBrowser().WithRedesign();

            if (TableName.IsNullOrEmpty())
                return;

            // These per-table field inputs are not passed by Execute below, which hands over only
            // the table name and sys id.
            context.AddInputsForUpdate(TableName);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty(Names.ServiceNowTable);
            validate.IsNotNullOrEmpty(Names.SysId);
        }
        
        protected override void Execute(ExecuteContext context)
        {
            context.UpdateRecord(TableName, SysId);
        }
    }
}
