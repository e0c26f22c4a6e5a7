/*
 * Declares a fixed form with three mandatory inputs (a Hashtable connection, an integer request ID
 * and an Action string) and outputs shaped as a collection of AutomationRequestHistory items.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using IntegrationModule.Discovery;
    using Models;

    public class NewRequestHistoryDesigner : ActivityDesignerBase
    {
        public NewRequestHistoryDesigner(
            IDesignContext context,
            IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            // Connection, RequestId and Action are each mapped one to one by
            // NewRequestHistoryFinalizer.
            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            AddSmartParameter("RequestId")
                .WithDataType<int>()
                .IsMandatory(true);

            AddSmartParameter("Action")
                .WithDataType<string>()
                .IsMandatory(true);

            this.AddSmartOutputsForCollection<AutomationRequestHistory>();
        }
    }
}
