/*
 * Checks that a database and a table were chosen, then maps the designed values onto the delete
 * command's default parameter set. Connection and timeout pass through from the user's parameters,
 * while database, table and the encryption flag become constants. Filters are rendered as an
 * expression by the PowerShell format provider.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public class DeleteRowsActivityFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);
            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            // A missing or unparseable value leaves alwaysEncrypted false, so the TryParse result
            // itself is not needed.
            bool.TryParse(context.Properties.GetValueOrDefault(DesignTimeKeys.IncludeEncryptedColumns), out var alwaysEncrypted);

            context.UseParameterSet(CommandActivityParameterSets.Default)
                   .SetParameter(CommandActivityParameters.Connection).ToParameter(DesignTimeKeys.Connection)
                   .SetParameter(CommandActivityParameters.DatabaseName).ToConstantValue(databaseName)
                   .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                   .SetParameter(CommandActivityParameters.TableName).ToConstantValue(tableName)
                   .SetParameter(CommandActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout)
                   .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(new PowerShellFormatProvider());
        }
    }
}
