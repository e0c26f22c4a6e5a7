/*
 * Maps the reject-request activity's parameters onto the cmdlet's Default parameter set, passing
 * Connection and Reason under the same name on both sides.
 */
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.AutomationPortal.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
   public class RejectRequestFinalizer : DiscoveryFinalizer
   {
      public RejectRequestFinalizer(IAutomationPortalService automationPortalService) : base(automationPortalService)
      {
      }

      public override void FinalizeActivity(IFinalizeContext context)
      {
         context
            .UseParameterSet("Default")
            .SetParameter(Names.Parameters.Connection).ToParameter(Names.Parameters.Connection)
            .SetParameter("RequestId").ToParameter(Names.Parameters.RequestId)
            .SetParameter(Names.Parameters.Reason).ToParameter(Names.Parameters.Reason);
      }
   }
}
