/*
 * Turns the saved design properties into the arguments of the insert command's Default parameter
 * set. Database name, table name and the encryption flag are fixed as constants. Connection and
 * timeout are bound to the activity's parameters, and the column values are gathered into a
 * hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InsertRowActivityFinalizer : SqlActivityFinalizer
    {
        public InsertRowActivityFinalizer()
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            // Finalizing cannot go on without a database and a table; if either one is empty, it
            // throws.
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault("Table Name");

            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var rawAlwaysEncrypted = context.Properties.GetValueOrDefault("Include Encrypted Columns");
            // Only text that bool.TryParse reads as true turns encryption on; a missing or
            // unreadable property gives false.
            var alwaysEncrypted = bool.TryParse(rawAlwaysEncrypted, out var parsedAlwaysEncrypted) && parsedAlwaysEncrypted;

            context.UseParameterSet("Default")

                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("DatabaseName").ToConstantValue(databaseName)
                .SetParameter("TableName").ToConstantValue(tableName)
                .SetParameter("CommandTimeout").ToParameter("Command Timeout")
                .SetParameter("EnableEncryption").ToConstantValue(alwaysEncrypted)
                .SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());
        }
    }
}
