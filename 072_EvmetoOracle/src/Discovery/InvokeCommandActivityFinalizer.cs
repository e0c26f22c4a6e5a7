/*
 * Maps connection, timeout and command text, then turns the chosen execute mode into the
 * activity's parameter set and adds a flag for the non-query and scalar modes.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class InvokeCommandActivityFinalizer : OracleActivityFinalizer
    {
        public InvokeCommandActivityFinalizer(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.Properties.TryGetValue(
                Names.ExecuteMode, out var executeMode);

            if(executeMode.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterException(
                    Names.ExecuteMode);
            }

            // The mode text itself names the parameter set: "ExecuteNonQuery" selects the set of
            // that name, so the option strings and set names must stay identical.
            ICommandActivityBuilder commandActivity = context
                .UseParameterSet(executeMode)
                .SetParameter(Names.Connection)
                    .ToParameter(Names.Connection)
                .SetParameter("CommandTimeout")
                    .ToParameter(Names.CommandTimeout)
                .SetParameter(Names.Command)
                    .ToParameter(Names.Command);

            // Only the non-query and scalar modes get a constant true parameter named after the
            // mode. ExecuteQuery, or any other mode text, adds nothing beyond the three shared
            // parameters.
            switch(executeMode)
            {
                case nameof(IDatabaseGateway.ExecuteNonQuery):
                    commandActivity.SetParameter(
                        nameof(IDatabaseGateway.ExecuteNonQuery))
                        .ToConstantValue(true);
                    break;

                case nameof(IDatabaseGateway.ExecuteScaler):
                    commandActivity.SetParameter(
                        nameof(IDatabaseGateway.ExecuteScaler))
                        .ToConstantValue(true);
                    break;
            }
        }
    }
}
