/*
 * Abstract base for finalizers such as RejectRequestFinalizer; each one gets the portal service
 * through DiscoveryBase and implements FinalizeActivity.
 */
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
   public abstract class DiscoveryFinalizer : DiscoveryBase
   {
      protected DiscoveryFinalizer(IAutomationPortalService automationPortalService) : base(automationPortalService)
      {
      }

      public abstract void FinalizeActivity(IFinalizeContext context);
   }
}
