/*
 * Turns a delete-rows design into the "Default" parameter set. The chosen database, table and
 * encryption flag become fixed values, while connection, timeout and filters are bound when the
 * activity runs.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class DeleteRowsActivityFinalizer : SqlActivityFinalizer
    {
        public DeleteRowsActivityFinalizer()
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            // Both names are required. A missing or whitespace-only value throws before any
            // parameter is set.
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            if (string.IsNullOrWhiteSpace(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault("Table Name");

            if (string.IsNullOrWhiteSpace(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            // A missing or unparsable value leaves enableAe false, because TryParse sets its out
            // value to false when it fails.
            bool.TryParse(context.Properties.GetValueOrDefault("Include Encrypted Columns"), out var enableAe);

            context.UseParameterSet("Default")
                    .SetParameter("Connection").ToParameter("Connection")
                    .SetParameter("DatabaseName").ToConstantValue(databaseName)
                    .SetParameter("EnableEncryption").ToConstantValue(enableAe)
                    .SetParameter("TableName").ToConstantValue(tableName)
                    .SetParameter("CommandTimeout").ToParameter("Command Timeout")
                    .SetParameter("Filters").ToFilterExpression(new PowerShellFormatProvider());
        }
    }
}
