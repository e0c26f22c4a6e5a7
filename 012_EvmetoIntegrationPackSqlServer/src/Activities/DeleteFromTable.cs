/*
 * Deletes rows from a chosen table as an Orchestrator activity. Redesign builds the designer
 * inputs in steps: a table/view browser first, then the filter inputs once a table name exists.
 * Validate checks that the name is set. Execute passes the name to the table context's Delete and
 * exposes the affected-row count and the table name as outputs.
 */
using Evmeto.IntegrationPack.SqlServer.Domain;
using Evmeto.IntegrationPack.SqlServer.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.SqlServer.Activities
{

    [Activity("Delete From Table")]
    public class DeleteFromTable : DatabaseActivity
    {

        [ActivityOutput(Names.RecordCount, "The number of records that were deleted.")]
        public int RecordCount { get; private set; }

        [ActivityOutput(Names.TableName, "The name of the target table.")]
        public string TableName { get; private set; }

        protected override void Redesign(DesignContext context)
        {
            // A table picked under the previous database may not exist in the new one, so its
            // value is dropped before the browser is rebuilt.
            if (context.DatabaseChanged)
            {
                context.ClearInputValue(Names.TableName);
            }

            context.AddTableAndViewBrowser(Names.TableName);

            var tableNameValue = context.GetInputValue(Names.TableName);
            if (tableNameValue.IsNullOrEmpty())
            {
                // To get remaining inputs, need the table name
                return;
            }

            context
                .WithTable(tableNameValue.AsString())
                .AddFilters();
        }

        private protected override void Validate(ExecuteContext context)
        {
            if (context.IsNotDefined(Names.TableName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException(Names.TableName);
            }
        }

        private protected override void Execute(ExecuteContext context)
        {
            context.LogInfo("Delete Rows activity started.");

            TableName = context.GetInputValue(Names.TableName).AsString();
            // Delete returns the affected-row count, which becomes the output and appears in the
            // closing log line.
            RecordCount = context.WithTable(TableName).Delete();

            context.LogInfo("Delete Rows activity finished ({0} row(s) affected).", RecordCount);
        }
    }
}
