/*
 * Turns the designed delete activity into a call that uses the Default parameter set. The
 * designer's Connection and Command Timeout inputs feed the Connection and CommandTimeout
 * parameters. The chosen table becomes a constant TableName, and the filters are rendered into one
 * Filters expression with a PowerShell format provider.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class DeleteRowsActivityFinalizer : OracleActivityFinalizer
    {
        public DeleteRowsActivityFinalizer(IDatabaseGateway database)
            : base(database)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            string tableName;
            context.Properties.TryGetValue("Table Name", out tableName);

            // A missing table name fails finalization instead of producing a call without
            // TableName.
            if (tableName.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterException("Table Name");
            }

            var formatProvider = new PowerShellFormatProvider();

            context.UseParameterSet("Default")
                .SetParameter("Connection")
                    .ToParameter("Connection")
                .SetParameter("TableName")
                    .ToConstantValue(tableName)
                .SetParameter("CommandTimeout")
                    .ToParameter("Command Timeout")
                .SetParameter("Filters")
                    .ToFilterExpression(formatProvider);
        }
    }
}
