/*
 * Maps the Connection, AlertId and NewState design parameters to command parameters of the same
 * names in the "Default" set; the names must match those in SetAzureAlertStateDesigner.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common;

namespace Evmeto.Azure.Monitor.Discovery.Gateway
{
    public class SetAzureAlertStateFinalizer : AzureActivityFinalizer
    {
        public SetAzureAlertStateFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("AlertId").ToParameter("AlertId")
                .SetParameter("NewState").ToParameter("NewState");
         }
    }
}
