/*
 * Checks that a database and a table were chosen, then maps the insert command's default parameter
 * set. Connection and timeout come from user parameters, and database, table and encryption become
 * constants. The Values parameter is built as a hashtable expression with the PowerShell format
 * provider.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public class InsertRowActivityFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                throw Domain.ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw Domain.ExceptionFactory.EmptyDatabaseNameException();
            }

            // Missing or unparseable text leaves the flag false.
            bool.TryParse(context.Properties.GetValueOrDefault(DesignTimeKeys.IncludeEncryptedColumns), out var alwaysEncrypted);

            context.UseParameterSet(CommandActivityParameterSets.Default)
                   .SetParameter(CommandActivityParameters.Connection).ToParameter(DesignTimeKeys.Connection)
                   .SetParameter(CommandActivityParameters.DatabaseName).ToConstantValue(databaseName)
                   .SetParameter(CommandActivityParameters.TableName).ToConstantValue(tableName)
                   .SetParameter(InsertRowActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout)
                   .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                   .SetParameter(CommandActivityParameters.Values).ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
