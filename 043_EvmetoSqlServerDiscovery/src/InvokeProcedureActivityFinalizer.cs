/*
 * Checks the database, the procedure and the execution mode, then maps the procedure call onto the
 * parameter set named by the mode. Connection and timeout pass through, database and procedure
 * become constants, and the arguments become a hashtable expression. The two known modes also set
 * their matching switch parameter to true.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeProcedureActivityFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            // Only null or empty is rejected here, while the procedure name check below also
            // rejects whitespace-only text.
            if (string.IsNullOrEmpty(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var procedureName = context.Properties.GetValueOrDefault(DesignTimeKeys.ProcedureName);
            if (string.IsNullOrWhiteSpace(procedureName))
            {
                throw ExceptionFactory.EmptyProcedureNameException();
            }

            // TryGetValue leaves executionMode null when the key is absent, and the blank check
            // below turns that into a required-parameter error.
            context.Properties.TryGetValue(DesignTimeKeys.ExecutionMode, out var executionMode);
            if(string.IsNullOrWhiteSpace(executionMode))
            {
                throw ExceptionFactory.MissingRequiredParameterException(DesignTimeKeys.ExecutionMode);
            }

            // The mode text itself is used as the parameter set name.
            var commandBuilder = context.UseParameterSet(executionMode)
                            .SetParameter(CommandActivityParameters.Connection).ToParameter(DesignTimeKeys.Connection)
                            .SetParameter(CommandActivityParameters.DatabaseName).ToConstantValue(databaseName)
                            .SetParameter(CommonParameters.ProcedureName).ToConstantValue(procedureName)
                            .SetParameter(InvokeProcedureActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout)
                            .SetParameter(CommandActivityParameters.Values).ToHashTableExpression(new PowerShellFormatProvider());

            // Any other mode gets no extra switch parameter beyond the mapping above.
            switch (executionMode)
            {
                case InvokeProcedureActivityParameters.ExecuteNonQuery:
                    commandBuilder.SetParameter(InvokeProcedureActivityParameters.ExecuteNonQuery).ToConstantValue(true);
                    break;
                case InvokeProcedureActivityParameters.ExecuteScaler:
                    commandBuilder.SetParameter(InvokeProcedureActivityParameters.ExecuteScaler).ToConstantValue(true);
                    break;
            }
        }
    }
}
