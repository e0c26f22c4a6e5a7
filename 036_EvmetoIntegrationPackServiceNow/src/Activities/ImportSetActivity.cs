/*
 * Orchestrator activity that sends one record into a ServiceNow import set table. At first, Design
 * shows only an import set picker. Once a set is chosen, the redesign adds that set's fields as
 * inputs, plus fixed outputs that describe the import result. Execute hands the chosen name to the
 * execute context and publishes the count it returns.
 */
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Import Set")]
    public class ImportSetActivity : ServiceNowActivityBase
    {
        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Import Set", Description = "The name of the ServiceNow import set table.")]
        public string ImportSet
        {
            get { return ValueOf("Import Set").AsString(); }
        }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Record count", Description = "The number of records that were retrieved.")]
        public int RecordCount { get; private set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Import Set").WithImportSetBrowser().WithRedesign();

            if (ImportSet.IsNullOrEmpty())
            {
                return;
            }

            // Fields come from the chosen import set, so this runs only after the early return
            // above has confirmed a name is present.
            context.WithImportSet(ImportSet).AddInputs();

            // These six outputs have fixed names and are added whichever import set is chosen.
            context.AddOutput("Table Name");
            context.AddOutput("Sys ID");
            context.AddOutput("Display Name");
            context.AddOutput("Display Value");
            context.AddOutput("Import Status");
            context.AddOutput("Import Status Message");
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Import Set");
        }

        protected override void Execute(ExecuteContext context)
        {
            RecordCount = context.ImportSet(ImportSet);
        }
    }
}
