/*
 * Copies the three values declared by DenyRequestDesigner (Connection, RequestId and Reason) to
 * activity parameters of the same names. The optional Reason is mapped the same way as the
 * mandatory ones.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using IntegrationModule.Discovery;
    using Core;

    public class DenyRequestFinalizer : ActivityFinalizerBase
    {
        public DenyRequestFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
            : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Connection").ToParameter("Connection");
            SetParameter("RequestId").ToParameter("RequestId");
            SetParameter("Reason").ToParameter("Reason");
        }
    }
}
