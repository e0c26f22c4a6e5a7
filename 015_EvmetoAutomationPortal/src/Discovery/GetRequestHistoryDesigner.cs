/*
 * Declares a fixed form for listing a request's history. It has smart filters and an ordering
 * property browser, both typed to AutomationRequestHistory, an optional limit and direction, a
 * mandatory request ID and connection, and outputs for a collection.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using Core;
    using IntegrationModule.Discovery;
    using Models;

    public class GetRequestHistoryDesigner : ActivityDesignerBase
    {
        public GetRequestHistoryDesigner(
            IDesignContext context,
            IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            this.AddSmartFilters<AutomationRequestHistory>();
            AddSmartParameter("Limit").WithDataType<int>();
            this.AddSmartOutputsForCollection<AutomationRequestHistory>();
            AddSmartParameter("Descending").WithDataType<bool>();

            AddSmartParameter("RequestId")
                .WithDataType<int>()
                .IsMandatory(true);

            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            // No parameter here depends on a discovery value, so the form keeps the same shape
            // every time it is designed.
            AddSmartParameter("OrderBy")
                .WithPropertyBrowser<AutomationRequestHistory>();
        }
    }
}
