/*
 * Designs a stored-procedure call in stages: database, then procedure, then execute mode and the
 * procedure's own parameters. Each stage returns early while the value before it is empty.
 * Changing the database clears the procedure choice. This sends the design back to the procedure
 * stage and skips the parameter lookup for a procedure that may not exist in the new database.
 */
using System.Collections;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeProcedureActivityDesigner : SqlActivityDesigner
    {
        public InvokeProcedureActivityDesigner(IDatabaseServer databaseServer)
            :base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            context.AddDiscovery("Database Name")
                .WithOptions(ListDatabaseNames());

            // Should exit here if the database name isn't set.
            if (string.IsNullOrEmpty(databaseName))
            {
                return;
            }

            // When the database has just changed, the procedure name is forced empty, so the check
            // below returns before GetProcedure runs.
            var procedureName = context.HasPropertyChanged("Database Name")
                ? string.Empty : context.Properties.GetValueOrDefault("Procedure Name");

            // Add the discovery object so that the database provider can provide available procedures.
            context.AddDiscovery("Procedure Name")
                .WithOptions(ListProcedureNames(databaseName))
                .WithValue(procedureName);

            // Need both the database name and procedure name to be able to search the input/output parameters.
            if (string.IsNullOrEmpty(procedureName))
            {
                return;
            }

            var currentMode = context.Properties.GetValueOrDefault("Execute Mode");
            var mode = string.IsNullOrEmpty(currentMode)
                ? nameof(ExecutionMode.ExecuteQuery) : currentMode;

            context.AddDiscovery("Execute Mode")
                .WithValue(mode)
                .WithOptions(nameof(ExecutionMode.ExecuteQuery),
                    nameof(ExecutionMode.ExecuteNonQuery),
                    nameof(ExecutionMode.ExecuteScaler));

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            context.AddParameter("Command Timeout").WithDataType(typeof(int)).IsMandatory(false);

            var procedure = GetProcedure(databaseName, procedureName);
            // Only in ExecuteNonQuery mode are procedure parameters also exposed as outputs.
            var containsOutputOnly = mode == nameof(ExecutionMode.ExecuteNonQuery);
            foreach (var parameter in procedure.Parameters)
            {
                // TrimStart removes every leading '@', so "@Id" becomes "Id" and "@@x" becomes
                // "x".
                var parameterName = parameter.Name.TrimStart("@".ToCharArray());
                // Only parameters that are not read-only become inputs, marked dynamic because
                // they come from the procedure and not from a fixed list.
                if (!parameter.IsReadOnly)
                {
                    context.AddParameter(parameterName)
                        .WithDataType(parameter.DataType)
                        .IsDynamic(true);
                }
                
                // In ExecuteNonQuery mode, a writable parameter such as @Total appears both as
                // input "Total" and as output "Total".
                if (containsOutputOnly && !parameter.IsReadOnly)
                {
                    context.AddOutput(parameterName).WithDataType(parameter.DataType);
                }
            }
        }
    }
}
