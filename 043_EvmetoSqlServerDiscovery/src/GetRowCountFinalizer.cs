/*
 * Checks the database and table choices, then picks one of three command shapes for a row-count
 * activity, based on which optional parameters the user set. Group-by comes first and selects the
 * GroupBy parameter set. Otherwise a column name adds column and distinct settings to the default
 * set. Otherwise the plain default set counts rows under the filters, and Distinct without a
 * column name is rejected.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    public class GetRowCountFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            if (string.IsNullOrEmpty(databaseName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);
            if (string.IsNullOrEmpty(tableName))
            {
                throw ExceptionFactory.EmptyDatabaseNameException();
            }

            // A missing or unparseable value leaves the flag false.
            bool.TryParse(context.Properties.GetValueOrDefault(DesignTimeKeys.IncludeEncryptedColumns), out var alwaysEncrypted);

            // One provider instance is shared by whichever branch renders the filters.
            var formatProvider = new PowerShellFormatProvider();

            // This is checked first, so when both GroupBy and ColumnName are set the GroupBy set
            // wins, and ColumnName and Distinct are forwarded with it.
            if (context.IsParameterSet(DesignTimeKeys.GroupBy))
            {
                context.UseParameterSet(GetRowCountActivityParameterSets.GroupBy)
                    .SetParameter(CommandActivityParameters.Connection).ToParameter(DesignTimeKeys.Connection)
                    .SetParameter(GetRowCountActivityParameters.Distinct).ToParameter(DesignTimeKeys.Distinct)
                    .SetParameter(GetRowCountActivityParameters.ColumnName).ToParameter(DesignTimeKeys.ColumnName)
                    .SetParameter(GetRowCountActivityParameters.GroupBy).ToParameter(DesignTimeKeys.GroupBy)
                    .SetParameter(CommandActivityParameters.TableName).ToConstantValue(tableName)
                    .SetParameter(CommandActivityParameters.DatabaseName).ToConstantValue(databaseName)
                    .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(formatProvider)
                    .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                    .SetParameter(GetRowCountActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout);
            }
            else if (context.IsParameterSet(DesignTimeKeys.ColumnName))
            {
                // Reached when ColumnName is set and GroupBy is not. Distinct is forwarded whether
                // or not the user set it.
                context.UseParameterSet(CommandActivityParameterSets.Default)
                    .SetParameter(CommandActivityParameters.Connection).ToParameter(DesignTimeKeys.Connection)
                    .SetParameter(GetRowCountActivityParameters.Distinct).ToParameter(DesignTimeKeys.Distinct)
                    .SetParameter(GetRowCountActivityParameters.ColumnName).ToParameter(DesignTimeKeys.ColumnName)
                    .SetParameter(CommandActivityParameters.TableName).ToConstantValue(tableName)
                    .SetParameter(CommandActivityParameters.DatabaseName).ToConstantValue(databaseName)
                    .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(formatProvider)
                    .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                    .SetParameter(GetRowCountActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout);
            }
            else if (context.IsParameterSet(GetRowCountActivityParameters.Distinct))
            {
                // Reached only when neither GroupBy nor ColumnName is set, so Distinct alone has
                // no column to apply to.
                throw ExceptionFactory.CannotUseDistinctWithoutColumnName();
            }
            else
            {
                // With no optional shaping parameters, only connection, target, filters,
                // encryption and timeout are mapped.
                context.UseParameterSet(CommandActivityParameterSets.Default)
                            .SetParameter(CommandActivityParameters.Connection).ToParameter(DesignTimeKeys.Connection)
                            .SetParameter(CommandActivityParameters.TableName).ToConstantValue(tableName)
                            .SetParameter(CommandActivityParameters.DatabaseName).ToConstantValue(databaseName)
                            .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(formatProvider)
                            .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                            .SetParameter(GetRowCountActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout);
            }
        }
    }
}
