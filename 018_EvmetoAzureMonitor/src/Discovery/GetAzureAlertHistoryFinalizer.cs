/*
 * Maps the Connection and AlertId inputs onto the Default parameter set, with no branching because
 * the designer offers no choices.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class GetAzureAlertHistoryFinalizer : AzureActivityFinalizer
    {
        public GetAzureAlertHistoryFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
               .SetParameter("Connection")
               .ToParameter("Connection")
               .SetParameter("AlertId")
               .ToParameter("AlertId");
        }
    }
}
