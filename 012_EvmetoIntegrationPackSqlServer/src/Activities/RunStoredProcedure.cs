/*
 * Runs a stored procedure chosen in the designer and publishes its return value, result rows, row
 * count and parameter values. In the designer it offers a procedure browser and adds parameter
 * inputs for the selected procedure. At run time it reads the name back, runs the procedure and
 * copies the result onto its outputs.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.SqlServer.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Linq;

namespace Evmeto.IntegrationPack.SqlServer.Activities
{
    [Activity("Run Stored Procedure", ShowFilters = false)]
    public class RunStoredProcedure : DatabaseActivity
    {
        [ActivityOutput("Return Value", "The result returned from the stored procedure.")]
        public string ReturnValue { get; private set; }
        
        [ActivityOutput("Procedure Name", "The name of the target table.")]
        public string ProcedureName { get; private set; }
        
        [ActivityOutput("Records", "The records that were returned from the stored procedure.")]
        public IEnumerable<string> DataRecords { get; private set; }
        
        [ActivityOutput("Record Count", "The number of records that were returned from the procedure.")]
        public int RecordCount { get; private set; }

        protected override void Redesign(DesignContext context)
        {
            // Clears a procedure picked in a previous database, so its parameters are not shown
            // against a database that may lack it.
            if (context.DatabaseChanged)
            {
                context.ClearInputValue("Procedure Name");
            }

            context.AddProcedureBrowser();

            // AddParameters gets the current selection, which is empty after a database change or
            // before any pick.
            string procedureName = context.GetInputValue("Procedure Name").AsString();
            context.AddParameters(procedureName);
        }

        private protected override void Validate(ExecuteContext context)
        {
            if (context.IsNotDefined("Procedure Name"))
                throw ExceptionFactory.MissingRequiredPropertyException("Procedure Name");
        }

        private protected override void Execute(ExecuteContext context)
        {
            context.LogInfo("Run Procedure activity started.");

            ProcedureName = context.GetInputValue("Procedure Name").AsString();

            var result = context.RunProcedure(ProcedureName);

            // Parameter values are published through the context; records, count and return value
            // go to this activity's outputs.
            context.PublishParameters(result.Parameters);
            DataRecords = result.DataRecords;
            // Fixed from the result here, not computed on read as in RunQuery.
            RecordCount = result.DataRecords.Count;
            ReturnValue = result.ReturnValue;

            context.LogInfo("Run Procedure activity finished ({0} row(s) returned).", RecordCount);
        }
    }
}
