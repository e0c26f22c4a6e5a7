/*
 * Binds the command activity to a parameter set named after the chosen execute mode. It passes
 * connection, database, timeout and command text, then adds a true switch for the two modes that
 * need one.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeCommandActivityFinalizer : SqlActivityFinalizer
    {
        
        public InvokeCommandActivityFinalizer()
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }
           
            // Unlike the designer, which falls back to ExecuteQuery, finalizing requires the mode
            // and throws when it is missing or blank.
            context.Properties.TryGetValue(Names.Design.ExecuteMode, out var executionMode);

            if(string.IsNullOrWhiteSpace(executionMode))
            {
                throw ExceptionFactory.MissingRequiredPropertyException(Names.Design.ExecuteMode);
            }

            // The mode text itself names the parameter set, so "ExecuteQuery", "ExecuteNonQuery"
            // and "ExecuteScaler" are also the set names.
            var command = context.UseParameterSet(executionMode)

                .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                .SetParameter(Names.Parameter.DatabaseName).ToConstantValue(databaseName)
                .SetParameter(Names.Parameter.CommandTimeout).ToParameter(Names.Design.CommandTimeout)
                .SetParameter(Names.Parameter.Command).ToParameter(Names.Command);

            // ExecuteQuery, like any mode not listed here, gets no extra switch.
            switch (executionMode)
            {
                case "ExecuteNonQuery":
                    command
                        .SetParameter("ExecuteNonQuery").ToConstantValue(true);
                    break;

                case "ExecuteScaler":
                    command
                        .SetParameter("ExecuteScaler").ToConstantValue(true);
                    break;
            }
        }
    }
}
