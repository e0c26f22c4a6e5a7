/*
 * Updates rows in a chosen table or view. Redesign adds the table/view browser, then the
 * per-column update inputs and the filters through the table design context. Validate requires the
 * name. Execute calls Update, and its affected-row count and the name become the activity's
 * outputs.
 */
using Evmeto.IntegrationPack.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.SqlServer.Activities
{

    [Activity("Update Table")]
    public class UpdateTable : DatabaseActivity
    {

        [ActivityOutput(Names.RecordCount, "The number of records that were updated.")]
        public int RecordCount { get; private set; }

        [ActivityOutput(Names.TableOrViewName, "The name of the target table or view.")]
        public string TableOrViewName { get; private set; }

        protected override void Redesign(DesignContext context)
        {
            // A name chosen under the previous database is cleared, so the browser and the column
            // inputs are rebuilt for the new one.
            if (context.DatabaseChanged)
            {
                context.ClearInputValue(Names.TableOrViewName);
            }

            context.AddTableAndViewBrowser(Names.TableOrViewName);

            var tableOrViewName = context.GetInputValue(Names.TableOrViewName).AsString();

            // As in the insert activity, WithTable runs even when no name has been chosen yet.
            context
                .WithTable(tableOrViewName)
                .AddInputsForUpdate()
                .AddFilters();
        }

        private protected override void Validate(ExecuteContext context)
        {
            if (context.IsNotDefined(Names.TableOrViewName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException(Names.TableOrViewName);
            }
        }

        private protected override void Execute(ExecuteContext context)
        {
            context.LogInfo("Update Rows activity started.");

            TableOrViewName = context.GetInputValue(Names.TableOrViewName).AsString();
            RecordCount = context.WithTable(TableOrViewName).Update();

            context.LogInfo("Update Rows activity finished ({0} row(s) affected).", RecordCount);
        }
    }
}
