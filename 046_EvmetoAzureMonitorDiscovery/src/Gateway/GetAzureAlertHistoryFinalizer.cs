/*
 * Binds the history designer's Connection and AlertId parameters to the same-named command
 * parameters in the "Default" set; no design choices affect the mapping.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class GetAzureAlertHistoryFinalizer : AzureActivityFinalizer
    {
        public GetAzureAlertHistoryFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("AlertId").ToParameter("AlertId");
         }
    }
}
