/*
 * Turns the "Search By" choice made in GetOfferingDesigner into a parameter set and a parameter
 * mapping for the offering activity. The choice is resolved exactly as in the designer, defaulting
 * to "Filters", so designer and finalizer always take the same branch.
 */
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Design.Activities;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Design.Dsl;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
    public class GetOfferingFinalizer : ActivityFinalizerBase
    {
        public GetOfferingFinalizer(IFinalizeContext context, IAutomationPortalService portalService) : base(context, portalService)
        {
        }

        /// <summary>
        /// Connection is named through GetOffering here but through Connect in the designer. nameof
        /// yields the simple name "Connection" either way, so both refer to one parameter.
        /// </summary>
        public override void FinalizeActivity()
        {
            var queryBy = GetDiscovery("Search By").IfNullOrEmpty("Filters");

            // As in the designer, "Name" falls into the default branch. There, Filters is mapped
            // from the designer's smart filters rather than from a same-named parameter.
            if (queryBy == "Offering ID")
            {
                // The "Id" set carries only the connection and the offering id, matching the two
                // inputs the designer declares in this branch.
                UseParameterSet("Id");

                // Connection
                SetParameter(nameof(GetOffering.Connection)).ToParameter(nameof(GetOffering.Connection));

                // Offering id
                SetParameter(nameof(GetOffering.OfferingId)).ToParameter(nameof(GetOffering.OfferingId));
            }
            else
            {
                // Default parameterset
                UseParameterSet("Default");

                // Connection
                SetParameter(nameof(GetOffering.Connection)).ToParameter(nameof(GetOffering.Connection));

                // Limit
                SetParameter(nameof(GetOffering.Limit)).ToParameter(nameof(GetOffering.Limit));

                // Order by
                SetParameter(nameof(GetOffering.OrderBy)).ToParameter(nameof(GetOffering.OrderBy));

                // Descending
                SetParameter(nameof(GetOffering.Descending)).ToParameter(nameof(GetOffering.Descending));

                // Filters
                SetParameter(nameof(GetOffering.Filters)).UsingSmartFilters();
            }
        }
    }
}
