/*
 * Validates the database name and execute mode, then writes a parameter set named after the mode.
 * The set maps the connection, timeout and command parameters and fixes the database name.
 * Non-query and scalar modes also get a flag set to true.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeCommandActivityFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            // A missing or blank mode throws before UseParameterSet is called, so no parameter set
            // is ever named by an empty string.
            context.Properties.TryGetValue("Execute Mode", out var executeMode);
            if (string.IsNullOrWhiteSpace(executeMode))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Execute Mode");
            }

            // The mode string itself selects the parameter set, so the mode value and the set name
            // have to agree.
            var commandBuilder = context.UseParameterSet(executeMode)
               .SetParameter("Connection").ToParameter("Connection")
               .SetParameter("DatabaseName").ToConstantValue(databaseName)
               .SetParameter("CommandTimeout").ToParameter("Command Timeout")
               .SetParameter("Command").ToParameter("Command");

            // ExecuteQuery needs no extra flag, and a mode outside these three cases keeps only
            // the common parameters.
            switch (executeMode)
            {
                case "ExecuteQuery":
                    return;
                case "ExecuteNonQuery":
                    commandBuilder.SetParameter("ExecuteNonQuery").ToConstantValue(true);
                    return;
                case "ExecuteScaler":
                    commandBuilder.SetParameter("ExecuteScaler").ToConstantValue(true);
                    return;
            }
        }
    }
}
