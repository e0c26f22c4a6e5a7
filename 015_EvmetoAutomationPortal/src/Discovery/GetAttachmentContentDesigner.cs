/*
 * Declares the design-time inputs for an activity that reads attachment content: a mandatory
 * connection table and a mandatory integer attachment id.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Design.Activities;
using Evmeto.IntegrationModule.Design.Dsl;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;

namespace Evmeto.AutomationPortal.Discovery
{
    public class GetAttachmentContentDesigner : ActivityDesignerBase
    {
        public GetAttachmentContentDesigner(IDesignContext context, IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            // Connection
            AddSmartParameter(nameof(Connect.Connection))
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            // This is the last declaration. Unlike the request and offering designers, no outputs
            // are added, so the activity shows only these two inputs.
            AddSmartParameter(nameof(GetAttachmentContent.AttachmentId))
                .WithDataType<int>()
                .IsMandatory(true);
        }
    }
}
