/*
 * Inserts one row into a chosen table. Redesign adds a table/view browser and then, through the
 * table design context, the per-column inputs for an insert. Validate requires the table name.
 * Execute passes that name to Insert, which returns no count, so only the table name is exposed as
 * an output.
 */
using Evmeto.IntegrationPack.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;


namespace Evmeto.IntegrationPack.SqlServer.Activities
{

    /// <summary>
    /// ShowFilters is off because an insert has no row criteria to offer.
    /// </summary>
    [Activity("Insert Into Table", ShowFilters = false)]
    public class InsertIntoTable : DatabaseActivity
    {

        [ActivityOutput(Names.TableName, "The name of the target table.")]
        public string TableName { get; private set; }

        protected override void Redesign(DesignContext context)
        {
            if (context.DatabaseChanged)
            {
                context.ClearInputValue(Names.TableName);
            }

            context.AddTableAndViewBrowser(Names.TableName);

            //
            // Using the table/view name input, we'll add a browse 
            // control so that the user can browse (and choose) which
            // column they want to insert. There's no filter or output.
            //
            var tableName = context.GetInputValue(Names.TableName).AsString();
            // Unlike the delete activity there is no early return here, so WithTable also runs
            // while no table has been picked yet.
            context
                .WithTable(tableName)
                .AddInputsForInsert();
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
            context.LogInfo("Insert Row activity started.");

            
            TableName = context.GetInputValue(Names.TableName).AsString();
            context.WithTable(TableName).Insert();

            context.LogInfo("Insert Row activity finished.");
        }

    }
}
