/*
 * Checks that the database and table names are present, then writes the Default parameter set for
 * an update. The set fixes the database, table and encryption flag, and maps the connection and
 * timeout parameters. The column values and filters become hashtable and filter expressions.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public class UpdateRowsActivityFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");
            if (string.IsNullOrEmpty(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName =context.Properties.GetValueOrDefault("Table Name");
            if (string.IsNullOrEmpty(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            // Any value that fails to parse, such as a missing entry or "yes", gives false.
            // bool.TryParse ignores case, so the designer's "True" gives true.
            var includesEncryptedColumns = bool.TryParse(context.Properties.GetValueOrDefault("Include Encrypted Columns"), out var enableEncryption) && enableEncryption;

            // One renderer serves both the Values and the Filters expressions.
            var hashtableRenderer = new PowerShellFormatProvider();

            context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("DatabaseName").ToConstantValue(databaseName)
                .SetParameter("TableName").ToConstantValue(tableName)
                .SetParameter("CommandTimeout").ToParameter("Command Timeout")
                .SetParameter("EnableEncryption").ToConstantValue(includesEncryptedColumns)
                .SetParameter("Values").ToHashTableExpression(hashtableRenderer)
                .SetParameter("Filters").ToFilterExpression(hashtableRenderer);
        }
    }
}
