/*
 * Declares just two mandatory inputs for removing an attachment, a Hashtable connection and an
 * integer attachment ID, and declares no outputs.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using IntegrationModule.Discovery;

    public class RemoveAttachmentDesigner : ActivityDesignerBase
    {
        public RemoveAttachmentDesigner(
            IDesignContext designContext,
            IAutomationPortalService automationPortalService) : base(designContext, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            // The type is given here as a System.Type argument rather than in the generic form
            // used for Connection.
            AddSmartParameter("AttachmentId")
                .WithDataType(typeof(int))
                .IsMandatory(true);
        }
    }
}
