/*
 * Binds Connection, AlertId and NewState directly to the command's Default parameter set.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Azure.Monitor.Discovery
{
    public class SetAzureAlertStateFinalizer : AzureActivityFinalizer
    {
        public SetAzureAlertStateFinalizer(IFinalizeContext context, IAzureServiceProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // The three names match those declared by the state designer one to one, and no
            // parameter here depends on a condition.
            Context.UseParameterSet("Default")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("AlertId")
                .ToParameter("AlertId")
                .SetParameter("NewState")
                .ToParameter("NewState");
        }
    }
}
