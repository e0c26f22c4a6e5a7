/*
 * Passes the Connection and AttachmentId smart parameters from RemoveAttachmentDesigner through to
 * activity parameters of the same names. The designer declares no outputs, so nothing else is
 * mapped.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using Core;
    using IntegrationModule.Discovery;

    public class RemoveAttachmentFinalizer : ActivityFinalizerBase
    {
        public RemoveAttachmentFinalizer(IFinalizeContext context, IAutomationPortalService portalService)
            : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            SetParameter("Connection").UsingSmartParameter("Connection");
            SetParameter("AttachmentId").UsingSmartParameter("AttachmentId");
        }
    }
}
