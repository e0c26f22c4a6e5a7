/*
 * Shapes the service lookup form from a Search By choice among Service ID, Name and Filters,
 * defaulting to Filters. Service ID asks for a mandatory integer. Name offers a mandatory list of
 * known service names. Anything else gives filters, a limit, a direction and an ordering property,
 * with outputs for a collection. Connection is required in every branch. GetServiceFinalizer
 * mirrors this switch to pick the matching parameter set.
 */
namespace Evmeto.AutomationPortal.Discovery
{
    using System.Collections;
    using System.Linq;
    using Evmeto.AutomationPortal.Core;
    using IntegrationModule.Discovery;
    using Models;
    using Internal;
    using Extensions;
    using IntegrationModule.Common.Extensions;
    using Microsoft.VisualBasic;

    public class GetServiceDesigner : ActivityDesignerBase
    {
        public GetServiceDesigner(
            IDesignContext context,
            IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            var searchBy = GetDiscovery("Search By").IfNullOrEmpty("Filters");

            AddSmartDiscovery("Search By")
                .WithValue(searchBy)
                .WithOptions("Service ID", "Name", "Filters");

            AddSmartParameter("Connection")
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            // Any value other than the two listed cases falls into the filter branch, including
            // one that is not among the offered options.
            switch (searchBy)
            {
                case "Service ID":
                    AddSmartOutputsForObject<AutomationService>();

                    AddSmartParameter("ServiceId")
                        .WithDataType<int>()
                        .IsMandatory(true);

                    break;

                case "Name":
                    // The option list is every entry of Services, sorted by Name and reduced to
                    // the names.
                    AddSmartParameter("Service")
                        .IsMandatory(true)
                        .WithOptions(Services.OrderBy(x => x.Name).Select(x => x.Name));

                    AddSmartOutputsForObject<AutomationService>();

                    break;

                default:

                    AddSmartFilters<AutomationService>();
                    AddSmartOutputsForCollection<AutomationService>();

                    AddSmartParameter("Limit").WithDataType<int>();
                    AddSmartParameter("Descending").WithDataType<bool>();
                    AddSmartParameter("OrderBy").WithPropertyBrowser<AutomationService>();

                    break;
            }
        }
    }
}
