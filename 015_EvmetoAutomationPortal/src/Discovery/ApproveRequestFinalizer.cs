/*
 * Passes the designer's Connection and RequestId smart parameters through, under the same names,
 * to the activity's parameters when the activity is finalized.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using IntegrationModule.Discovery;
    using Core;

    public class ApproveRequestFinalizer : ActivityFinalizerBase
    {
        public ApproveRequestFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
            : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Connection").UsingSmartParameter("Connection");
            SetParameter("RequestId").UsingSmartParameter("RequestId");
        }
    }
}
