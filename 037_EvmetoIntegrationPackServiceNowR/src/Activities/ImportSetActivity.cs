/*
 * Inserts data through a ServiceNow import set table. Design adds an import-set picker. Once an
 * import set is chosen, it adds that import set's inputs plus a fixed list of result outputs.
 * Execute inserts through the context and publishes the count it returns.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Import Set")]
    public class ImportSetActivity : ServiceNowActivityBase
    {
        [ActivityOutput("Import Set", "The name of the ServiceNow import set table.")]
        public string ImportSet { get { return ValueOf("Import Set").AsString(); } }

        [ActivityOutput("Record count","The number of records that were retrieved.")]
        public int RecordCount { get; private set; }


        protected override void Design(DesignContext context)
        {
            context.AddInput("Import Set").WithImportSetBrowser().WithRedesign();

            // Without an import set there is nothing to build inputs from, so the design stops at
            // the picker.
            if (ImportSet.IsNullOrEmpty())
                return;

            // The inputs depend on the chosen import set, while the eight outputs added below are
            // the same for every import set.
            context.WithImportSet(ImportSet).AddInputs();

            // Add outputs
            context.AddOutput("Target Table");
            context.AddOutput("Import Set ID");
            context.AddOutput("Record Sys ID");
            context.AddOutput("Display Name");
            context.AddOutput("Display Value");
            context.AddOutput("Import Status");
            context.AddOutput("Import Status Message");
            context.AddOutput("Transform Map");
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Import Set");
        }

        protected override void Execute(ExecuteContext context)
        {
            RecordCount = context.InsertImportSet(ImportSet);
        }
    }
}
