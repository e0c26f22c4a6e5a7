/*
 * Maps an insert design onto the Default parameter set. The chosen table name is fixed as a
 * constant, connection and timeout come from the designed parameters, and the column inputs are
 * gathered into a Values hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class InsertActivityFinalizer : OracleActivityFinalizer
    {
        public InsertActivityFinalizer(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.Properties.TryGetValue(
                Names.TableName, out var tableName);

            // A missing or empty table name throws before any parameter is set, so nothing partial
            // is written to the context.
            if(tableName.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterException(
                    Names.TableName);
            }

            var formatter = new PowerShellFormatProvider();

            context
                .UseParameterSet("Default")
                .SetParameter("Connection")
                    .ToParameter(Names.Connection)
                .SetParameter("TableName")
                    .ToConstantValue(tableName)
                .SetParameter("CommandTimeout")
                    .ToParameter(Names.CommandTimeout)
                .SetParameter("Values")
                    .ToHashTableExpression(formatter);
        }
    }
}
