/*
 * Copies the Connection, RequestId and Action values from NewRequestHistoryDesigner to activity
 * parameters of the same names. All three are mandatory in the designer, and no parameter set is
 * chosen.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using IntegrationModule.Discovery;

    public class NewRequestHistoryFinalizer : ActivityFinalizerBase
    {
        public NewRequestHistoryFinalizer(
            IFinalizeContext context,
            IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Connection")
                .ToParameter("Connection");

            SetParameter("RequestId")
                .ToParameter("RequestId");

            SetParameter("Action")
                .ToParameter("Action");
        }
    }
}
