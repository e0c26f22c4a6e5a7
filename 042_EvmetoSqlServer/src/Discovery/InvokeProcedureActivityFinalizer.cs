/*
 * Checks a procedure activity's database, procedure and execute-mode settings, then fills the
 * parameter set named after the execute mode. That set gets fixed database and procedure names, a
 * run-time connection and timeout, and a values table built from a hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeProcedureActivityFinalizer : SqlActivityFinalizer
    {
        public InvokeProcedureActivityFinalizer()
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            if (string.IsNullOrEmpty(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var procedureName = context.Properties.GetValueOrDefault("Procedure Name");

            if (string.IsNullOrWhiteSpace(procedureName))
            {
                throw ExceptionFactory.EmptyProcedureNameException();
            }

            // The execute mode is also the parameter set name, so it must be present before
            // UseParameterSet is called.
            context.Properties.TryGetValue("Execute Mode", out string executeMode);

            if (string.IsNullOrWhiteSpace(executeMode))
            {
                throw ExceptionFactory.MissingRequiredParameterException("Execute Mode");
            }

            // The configured set is kept in ps so that the switch below can add a mode flag to it.
            var ps = context.UseParameterSet(executeMode)
                            .SetParameter("Connection").ToParameter("Connection")
                            .SetParameter("DatabaseName").ToConstantValue(databaseName)
                            .SetParameter("ProcedureName").ToConstantValue(procedureName)
                            .SetParameter("CommandTimeout").ToParameter("Command Timeout")
                            .SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());

            // Only the two listed modes get an extra flag set to true. For example,
            // "ExecuteScaler" adds ExecuteScaler = true to the "ExecuteScaler" set. Any other mode
            // keeps just the common parameters.
            switch (executeMode)
            {
                case "ExecuteNonQuery":
                    ps.SetParameter("ExecuteNonQuery").ToConstantValue(true);
                    break;
                case "ExecuteScaler":
                    ps.SetParameter("ExecuteScaler").ToConstantValue(true);
                    break;
            }
        }
    }
}
