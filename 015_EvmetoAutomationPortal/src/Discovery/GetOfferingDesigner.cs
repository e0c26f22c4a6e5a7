/*
 * Builds the design-time shape of an offering lookup whose inputs depend on a "Search By" choice.
 * "Offering ID" asks for a mandatory id and returns a single AutomationOffering. Any other choice
 * offers filters, limit, order-by and direction, and returns a collection. GetOfferingFinalizer
 * resolves the same choice to pick its parameter set, so the option strings must agree in both
 * files.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Design.Activities;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Design.Dsl;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;

namespace Evmeto.AutomationPortal.Discovery
{
    public class GetOfferingDesigner : ActivityDesignerBase
    {
        public GetOfferingDesigner(IDesignContext context, IAutomationPortalService automationPortalService) : base(context, automationPortalService)
        {
        }

        public override void DesignActivity()
        {
            // A missing or empty choice falls back to "Filters", so a new activity starts in
            // filter mode.
            var queryBy = GetDiscovery("Search By").IfNullOrEmpty("Filters");

            // The discovery is added with the resolved value, so an empty choice appears as
            // "Filters".
            AddSmartDiscovery("Search By")
                .WithValue(queryBy)
                .WithOptions("Filters", "Name", "Offering ID");

            // Connection
            AddSmartParameter(nameof(Connect.Connection))
                .WithDataType<Hashtable>()
                .IsMandatory(true);

            // Only the exact string "Offering ID" selects the single-object branch. "Name" and
            // "Filters" both take the collection branch.
            if (queryBy == "Offering ID")
            {
                // Add OfferingId
                AddSmartParameter(nameof(GetOffering.OfferingId))
                    .WithDataType<int>()
                    .IsMandatory(true);

                // Add outputs
                this.AddSmartOutputsForObject<AutomationOffering>();
            }
            else
            {
                // Add filters
                this.AddSmartFilters<AutomationOffering>();

                // Add outputs
                this.AddSmartOutputsForCollection<AutomationOffering>();

                // Limit
                AddSmartParameter(nameof(GetOffering.Limit))
                    .WithDataType<int>();

                // Descending
                AddSmartParameter(nameof(GetOffering.Descending))
                    .WithDataType<bool>();

                // Order by
                AddSmartParameter(nameof(GetOffering.OrderBy))
                    .WithPropertyBrowser<AutomationOffering>();
            }
        }
    }
}
