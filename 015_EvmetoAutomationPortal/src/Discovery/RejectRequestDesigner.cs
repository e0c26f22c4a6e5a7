/*
 * Declares the inputs of the reject-request activity: a mandatory Connection hashtable, a
 * mandatory integer Request ID and an optional Reason, with a string output.
 * RejectRequestFinalizer maps these names onto the cmdlet's parameters.
 */
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.AutomationPortal.Domain;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;

namespace Evmeto.AutomationPortal.Discovery
{
   public class RejectRequestDesigner : DiscoveryDesigner
   {
      public RejectRequestDesigner(IAutomationPortalService automationPortalService) : base(automationPortalService)
      {
      }

      public override void DesignActivity(IDesignContext context)
      {
         context
            .AddParameter(Names.Parameters.Connection)
            .WithDataType(typeof(Hashtable))
            .IsMandatory(true);

         context
            .AddParameter(Names.Parameters.RequestId)
            .IsMandatory(true)
            .WithDataType(typeof(int));

         context
            .AddParameter(Names.Parameters.Reason)
            .IsMandatory(false);

         context.AddOutputType(typeof(string));
      }
   }
}
