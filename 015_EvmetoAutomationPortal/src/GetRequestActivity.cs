/*
 * Retrieves requests either by ID or by filters, chosen through a "Search By" list. Design shows
 * only that list; Redesign rebuilds it with the current choice and adds either a Request ID input
 * with single-request outputs, or filter, limit, descending and order-by inputs with collection
 * outputs and a Request Count. Execute reads the same choice and calls Get or List on the request
 * client.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.AutomationPortal
{
    [Activity("Get Request")]
    public sealed class GetRequestActivity : ActivityBase
    {
        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Search By").WithListBrowser("Filters", "Request ID").WithDefaultValue("Filters").WithRedesign();
        }

        protected override void HandleRedesign(RedesignContext context)
        {
            // The stored choice is reused as the new default so it survives redesign; an empty
            // value means Filters.
            string searchBy = context.GetValueOrDefault<string>("Search By").IfNullOrEmpty("Filters");

            context.AddProperty("Search By")
                .WithDefaultValue(searchBy)
                .WithListBrowser("Filters", "Request ID")
                .WithRedesign();

            switch (context.SearchBy.IfNullOrEmpty("Filters"))
            {
                case "Request ID":
                    context.AddProperty("Request ID");
                    context.AddOutputsFor<AutomationRequest>();
                    break;

                case "Filters":
                    context.AddFiltersFor<AutomationRequest>();
                    context.AddLimitProperty();
                    context.AddDescendingProperty();
                    context.AddOrderByProperty<AutomationRequest>("Request ID");
                    context.AddOutputsForCollectionOf<AutomationRequest>();
                    context.AddPublishedData("Request Count")
                        .WithDataType<int>()
                        .WithDescription("The number of Automation Portal requests that were retrieved.");
                    break;
            }
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            string searchBy = context.GetValueOrThrow<string>("Search By");

            // Any Search By value other than the two list entries matches no case, so the activity
            // completes without publishing anything.
            switch (searchBy)
            {
                case "Request ID":
                    GetRequest(context);
                    break;
                case "Filters":
                    ListRequests(context);
                    break;
            }
        }

        private void GetRequest(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            LogInfo($"Retrieve request {requestId} ...");

            // False is passed where Get Request Data passes its Include Secure Data choice.
            AutomationRequest response = context.Requests.Get(requestId, false);

            context.Publish(response);
            LogInfo($"Retrieved request {requestId}");
        }

        private void ListRequests(ExecuteContext context)
        {
            LogInfo($"Retrieving requests ...");

            var ds = context.Requests.List(options =>
            {
                options.Filters.AddRange(context.GetFilters<AutomationRequest>());
                options.OrderBy = context.ResolveSortOrder<AutomationRequest>();
                options.Descending = context.GetValueOrDefault("Descending Order", false);
                //these options actually have a default set in Designer, but we must also set them here,
                //because custom data may have been introduced by the user in the RunBook.
                options.Limit = context.GetValueOrDefault("Limit", Constants.DefaultLimit);
            });

            // The count is published as its own value, in addition to the collection itself.
            context.Publish("Request Count", ds.Count);
            context.Publish(ds);

            LogInfo($"Retried {ds.Count} requests ...");
        }
    }
}
