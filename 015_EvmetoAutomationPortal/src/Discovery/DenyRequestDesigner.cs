/*
 * Declares what a user fills in to deny a request: a mandatory Hashtable connection, a mandatory
 * integer request ID and an optional reason. Its outputs describe one AutomationRequest object.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using IntegrationModule.Discovery;
    using Models;


    public class DenyRequestDesigner : ActivityDesignerBase
    {
        public DenyRequestDesigner(IDesignContext context, IAutomationPortalService automationPortalService)
            : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            AddSmartParameter("RequestId")
                .WithDataType<int>()
                .IsMandatory(true);

            // Reason is not mandatory, so a denial can be configured without any text.
            AddSmartParameter("Reason")
                .WithDataType<string>();

            this.AddSmartOutputsForObject<AutomationRequest>();
        }
    }
}
