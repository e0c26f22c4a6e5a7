/*
 * Turns the saved design properties into the Default parameter set of the update command.
 * Database, table and encryption flag become constants, and connection and timeout are bound to
 * activity parameters. The new column values become a hashtable expression and the row filters a
 * filter expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class UpdateRowsActivityFinalizer : SqlActivityFinalizer
    {
        public UpdateRowsActivityFinalizer()
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");
            // An empty database or table name stops finalizing with an exception.
            if (string.IsNullOrEmpty(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault("Table Name");
            if (string.IsNullOrEmpty(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var rawAlwaysEncrypted = context.Properties.GetValueOrDefault(Names.Design.EnableColumnEncryption);
            // Only text that bool.TryParse reads as true enables encryption; anything else, or no
            // property at all, gives false.
            var alwaysEncrypted = bool.TryParse(rawAlwaysEncrypted, out var parsedAlwaysEncrypted) && parsedAlwaysEncrypted;

            // One provider formats both the Values and the Filters expressions.
            var formatProvider = new PowerShellFormatProvider();

            context.UseParameterSet(Names.ParameterSet.Default)

                .SetParameter(Names.Parameter.Connection).ToParameter(Names.Parameter.Connection)
                .SetParameter(Names.Parameter.DatabaseName).ToConstantValue(databaseName)
                .SetParameter(Names.Parameter.TableName).ToConstantValue(tableName)
                .SetParameter(Names.Parameter.CommandTimeout).ToParameter(Names.Design.CommandTimeout)
                .SetParameter("EnableEncryption").ToConstantValue(alwaysEncrypted)
                .SetParameter(Names.Parameter.Values).ToHashTableExpression(formatProvider)
                .SetParameter(Names.Parameter.Filters).ToFilterExpression(formatProvider);
        }
    }
}
