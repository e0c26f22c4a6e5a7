/*
 * Maps the two inputs declared by GetAttachmentContentDesigner onto activity parameters of the
 * same names when the activity is finalized.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Design.Activities;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    public class GetAttachmentContentFinalizer : ActivityFinalizerBase
    {
        public GetAttachmentContentFinalizer(IFinalizeContext context, IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        public override void FinalizeActivity()
        {
            // The source and target names are identical here. They must also match the names the
            // designer declared, or the values will not pair up.
            SetParameter(nameof(Evmeto.AutomationPortal.Design.Activities.Connect.Connection)).ToParameter(nameof(Evmeto.AutomationPortal.Design.Activities.Connect.Connection));
            SetParameter(nameof(GetAttachmentContent.AttachmentId)).ToParameter(nameof(GetAttachmentContent.AttachmentId));
        }
    }
}
