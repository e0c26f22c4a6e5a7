/*
 * Maps a finished select-rows design onto the "Default" parameter set. Database, table and
 * encryption flag become fixed values. The Connection, Command Timeout, Descending, Order By and
 * Top parameters declared by the designer are passed through under their run-time names, together
 * with the filter expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class SelectRowsActivityFinalizer : SqlActivityFinalizer
    {
        public SelectRowsActivityFinalizer()
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            if (string.IsNullOrEmpty(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault("Table Name");

            if (string.IsNullOrEmpty(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            // As with the designer's helper, an absent or invalid setting yields false rather than
            // an error.
            bool.TryParse(context.Properties.GetValueOrDefault("Include Encrypted Columns"), out var enableAe);
            var formatProvider = new PowerShellFormatProvider();

            // The quoted source names, such as "Order By", must match the names
            // SelectRowsActivityDesigner declares with AddParameter.
            context.UseParameterSet("Default")
                    .SetParameter("Connection").ToParameter("Connection")
                    .SetParameter("DatabaseName").ToConstantValue(databaseName)
                    .SetParameter("TableName").ToConstantValue(tableName)
                    .SetParameter("CommandTimeout").ToParameter("Command Timeout")
                    .SetParameter("EnableEncryption").ToConstantValue(enableAe)
                    .SetParameter("Descending").ToParameter("Descending")
                    .SetParameter("OrderBy").ToParameter("Order By")
                    .SetParameter("Top").ToParameter("Top")
                    .SetParameter("Filters").ToFilterExpression(formatProvider);
        }
    }
}
