/*
 * Maps a procedure design onto the Default parameter set. The procedure name is fixed as a
 * constant, connection and timeout come from the designed parameters, and the procedure inputs go
 * into a Values hashtable expression.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class InvokeProcedureActivityFinalizer : OracleActivityFinalizer
    {
        public InvokeProcedureActivityFinalizer(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.Properties.TryGetValue(Names.ProcedureName, out var procedureName);

            // Finalizing without a chosen procedure throws, whereas the designer only shows the
            // picker in that case.
            if(procedureName.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterException(
                    Names.ProcedureName);
            }

            var formatter = new PowerShellFormatProvider();

            context
                .UseParameterSet("Default")
                .SetParameter("Connection")
                    .ToParameter(Names.Connection)
                .SetParameter("ProcedureName")
                    .ToConstantValue(procedureName)
                .SetParameter("CommandTimeout")
                    .ToParameter(Names.CommandTimeout)
                .SetParameter("Values")
                    .ToHashTableExpression(formatter);
        }
    }
}
