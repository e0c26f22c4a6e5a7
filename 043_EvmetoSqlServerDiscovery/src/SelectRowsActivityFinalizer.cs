/*
 * Checks the database and table choices, then picks one of three command shapes for a select-rows
 * activity: a Top query, an Offset paging query or the default query. The checks run in a fixed
 * order, and each invalid combination throws its own error before any parameter set is mapped.
 * Every shape maps connection, target, timeout, encryption, ordering and filters. Top adds Top,
 * Percent and WithTies, and Offset adds Offset and FetchNext.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class SelectRowsActivityFinalizer : SqlActivityFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(DesignTimeKeys.DatabaseName);
            if (string.IsNullOrEmpty(databaseName))
            {
                throw Domain.ExceptionFactory.EmptyDatabaseNameException();
            }

            var tableName = context.Properties.GetValueOrDefault(DesignTimeKeys.TableName);
            if (string.IsNullOrEmpty(tableName))
            {
                throw Domain.ExceptionFactory.EmptyDatabaseNameException();
            }

            // A missing or unparseable value leaves the flag false.
            bool.TryParse(context.Properties.GetValueOrDefault(DesignTimeKeys.IncludeEncryptedColumns), out var alwaysEncrypted);

            var formatProvider = new PowerShellFormatProvider();

            // The Top branch comes first, and Offset or FetchNext alongside it throws. Example:
            // Top=10 with Offset=5 fails, while Top=10 with Percent and WithTies maps to the Top
            // set and returns.
            if (context.IsParameterSet(SelectRowsActivityParameterSets.Top))
            {
                if (context.IsParameterSet(SelectRowsActivityParameters.Offset))
                {
                    throw Domain.ExceptionFactory.CannotUseTopAndOffset();
                }

                if (context.IsParameterSet(SelectRowsActivityParameters.FetchNext))
                {
                    throw Domain.ExceptionFactory.CannotUseTopAndFetchNext();
                }

                // Connection is mapped from the Connection parameter the designer declared, and
                // ordering from the literal "Order By" key.
                context.UseParameterSet(SelectRowsActivityParameterSets.Top)
                    .SetParameter(SelectRowsActivityParameters.Connection).ToParameter(CommandActivityParameters.Connection)
                    .SetParameter(SelectRowsActivityParameters.DatabaseName).ToConstantValue(databaseName)
                    .SetParameter(SelectRowsActivityParameters.TableName).ToConstantValue(tableName)
                    .SetParameter(SelectRowsActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout)
                    .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                    .SetParameter(SelectRowsActivityParameters.Descending).ToParameter(SelectRowsActivityParameters.Descending)
                    .SetParameter(SelectRowsActivityParameters.OrderBy).ToParameter("Order By")
                    .SetParameter(SelectRowsActivityParameters.Top).ToParameter(SelectRowsActivityParameters.Top)
                    .SetParameter(SelectRowsActivityParameters.Percent).ToParameter(SelectRowsActivityParameters.Percent)
                    .SetParameter(SelectRowsActivityParameters.WithTies).ToParameter(SelectRowsActivityParameters.WithTies)
                    .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(formatProvider);

                // Returning here skips the later checks, which would otherwise reject the WithTies
                // and Percent values this set just used.
                return;
            }

            // Without Top, WithTies and Percent have nothing to qualify, so either one throws.
            if (context.IsParameterSet(SelectRowsActivityParameters.WithTies))
            {
                throw Domain.ExceptionFactory.CannotUseWithTiesWithoutTop();
            }

            if (context.IsParameterSet(SelectRowsActivityParameters.Percent))
            {
                throw Domain.ExceptionFactory.CannotUsePercentWithoutTop();
            }

            // Paging needs an order, so Offset without "Order By" throws. Example: Offset=20,
            // FetchNext=10 and Order By=Id map the Offset set. FetchNext is optional here.
            if (context.IsParameterSet(SelectRowsActivityParameters.Offset))
            {
                if (!context.IsParameterSet("Order By"))
                {
                    throw Domain.ExceptionFactory.CannotUseOffsetWithoutOrderBy();
                }

                context.UseParameterSet(SelectRowsActivityParameterSets.Offset)
               .SetParameter(SelectRowsActivityParameters.Connection).ToParameter(CommandActivityParameters.Connection)
               .SetParameter(SelectRowsActivityParameters.DatabaseName).ToConstantValue(databaseName)
               .SetParameter(SelectRowsActivityParameters.TableName).ToConstantValue(tableName)
               .SetParameter(SelectRowsActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout)
               .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
               .SetParameter(SelectRowsActivityParameters.Descending).ToParameter(SelectRowsActivityParameters.Descending)
               .SetParameter(SelectRowsActivityParameters.OrderBy).ToParameter("Order By")
               .SetParameter(SelectRowsActivityParameters.Offset).ToParameter(SelectRowsActivityParameters.Offset)
               .SetParameter(SelectRowsActivityParameters.FetchNext).ToParameter(SelectRowsActivityParameters.FetchNext)
               .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(formatProvider);

                // Stops before the FetchNext check, which would otherwise reject the FetchNext
                // value this set just used.
                return;

            }

            // Reached only when neither Top nor Offset is set, so FetchNext alone throws.
            if (context.IsParameterSet(SelectRowsActivityParameters.FetchNext))
            {
                throw Domain.ExceptionFactory.CannotUseFetchNextWithoutOffset();
            }

            // No Top or paging: a plain select with optional ordering and filters.
            context.UseParameterSet(CommandActivityParameterSets.Default)
                .SetParameter(SelectRowsActivityParameters.Connection).ToParameter(CommandActivityParameters.Connection)
                .SetParameter(SelectRowsActivityParameters.DatabaseName).ToConstantValue(databaseName)
                .SetParameter(SelectRowsActivityParameters.TableName).ToConstantValue(tableName)
                .SetParameter(SelectRowsActivityParameters.CommandTimeout).ToParameter(DesignTimeKeys.CommandTimeout)
                .SetParameter(SchemaBasedActivityParameters.EnableEncryption).ToConstantValue(alwaysEncrypted)
                .SetParameter(SelectRowsActivityParameters.Descending).ToParameter(SelectRowsActivityParameters.Descending)
                .SetParameter(SelectRowsActivityParameters.OrderBy).ToParameter("Order By")
                .SetParameter(CommandActivityParameters.Filters).ToFilterExpression(formatProvider);
        }
    }
}
