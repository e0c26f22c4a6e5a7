/*
 * Retrieves offerings either by ID or by filters, chosen through a "Search By" list. Design shows
 * only that list, and changing it triggers Redesign. Redesign rebuilds the list with the current
 * choice and adds either an Offering ID input with single-offering outputs, or filter, limit,
 * descending and order-by inputs with collection outputs and a count. Execute follows the same
 * choice and calls Get or List on the offering client.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Get Offering")]
    public sealed class GetOfferingActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Search By").WithListBrowser("Filters", "Offering ID").WithDefaultValue("Filters").WithRedesign();
        }

        protected override void HandleRedesign(RedesignContext context)
        {
            // Re-adding Search By with the current value as its default keeps the user's choice
            // across redesigns; an empty value falls back to Filters.
            string searchBy = context.GetValueOrDefault<string>("Search By").IfNullOrEmpty("Filters");

            context.AddProperty("Search By")
                .WithDefaultValue(searchBy)
                .WithListBrowser("Filters", "Offering ID")
                .WithRedesign();

            switch (context.SearchBy.IfNullOrEmpty("Filters"))
            {
                case "Offering ID":
                    context.AddProperty("Offering ID");
                    context.AddOutputsFor<AutomationOffering>();
                    break;

                case "Filters":
                    context.AddFiltersFor<AutomationOffering>();
                    context.AddLimitProperty();
                    context.AddDescendingProperty();
                    context.AddOrderByProperty<AutomationOffering>("Offering ID");
                    context.AddOutputsForCollectionOf<AutomationOffering>();
                    context.AddPublishedData("Offering Count")
                        .WithDataType<int>()
                        .WithDescription("The number of Automation Portal offerings that were retrieved.");
                    break;
            }
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            string searchBy = context.GetValueOrThrow<string>("Search By");

            // Values other than the two list entries match no case, so nothing is retrieved or
            // published.
            switch (searchBy)
            {
                case "Offering ID":
                    GetOffering(context);
                    break;
                case "Filters":
                    ListOfferings(context);
                    break;
            }
        }

        private void GetOffering(ExecuteContext context)
        {
            int offeringId = context.GetValueOrThrow<int>("Offering ID");
            LogInfo($"Retrieving offering {offeringId} ...");

            AutomationOffering response = context.Offerings.Get(offeringId);

            context.Publish(response);
            LogInfo($"Retrieved offering {offeringId}.");
        }

        private void ListOfferings(ExecuteContext context)
        {
            LogInfo($"Retrieving offerings ...");

            var ds = context.Offerings.List(options =>
            {
                options.Filters.AddRange(context.GetFilters<AutomationOffering>());
                options.OrderBy = context.ResolveSortOrder<AutomationOffering>();
                // When no value arrives at run time, Limit falls back to Constants.DefaultLimit
                // and Descending Order to false.
                options.Limit = context.GetValueOrDefault("Limit", Constants.DefaultLimit);
                options.Descending = context.GetValueOrDefault("Descending Order", false);
            });

            // The count is published separately from the collection, so the runbook receives it as
            // its own value.
            context.Publish("Offering Count", ds.Count);
            context.Publish(ds);

            LogInfo($"Retrieved {ds.Count} offerings.");
        }
    }
}
