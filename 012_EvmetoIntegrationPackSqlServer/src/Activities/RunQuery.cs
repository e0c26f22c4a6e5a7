/*
 * Runs one SQL query against the resolved database and publishes its rows as the Records output,
 * with Record Count derived from them.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Activities
{
    [Activity("Run Query", ShowInputs = true, ShowFilters = false)]
    public class RunQuery : DatabaseActivity
    {
        public RunQuery()
        {
            // An empty array, so Record Count reads 0 until Execute sets the records.
            DataRecords = new string[0];
        }

        [ActivityInput("SQL Query"), ActivityOutput("SQL Query", "The database query that was run.")]
        public string DatabaseQuery { get; set; }

        [ActivityOutput("Record Count", "The number of records that were returned from the query.")]
        public int RecordCount
        {
            // Computed on each read, so it always matches DataRecords.
            get { return DataRecords.Count; }
        }

        [ActivityOutput("Records", "The records that were return from the query.")]
        public ICollection<string> DataRecords { get; private set; }

        private protected override void Validate(ExecuteContext context)
        {
            // Fails before any query runs when the SQL Query input is not defined.
            if (context.IsNotDefined("SQL Query"))
                throw ExceptionFactory.MissingRequiredPropertyException("SQL Query");
        }

        private protected override void Execute(ExecuteContext context)
        {
            context.LogInfo("Run Query activity started.");

            DataRecords = context.RunQuery(DatabaseQuery);

            context.LogInfo("Run Query activity finished ({0} row(s) returned).", RecordCount);
        }
    }
}
