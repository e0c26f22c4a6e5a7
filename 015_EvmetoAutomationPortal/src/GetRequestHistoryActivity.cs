/*
 * Retrieves the history records of one portal request. Design adds Request ID, sort direction, a
 * result limit, an Order By list built from the history type's sortable fields, and filters;
 * execution reads those back into the list options, publishes the records and their count, and
 * sets the History Count output.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.AutomationPortal
{
    [Activity(Name="Get Request History")]
    public sealed class GetRequestHistoryActivity : ActivityBase
    {
        [ActivityOutput("History Count", "The number of request history records that were retrieved.")]
        public int HistoryCount { get; private set; }

        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");
            // The designer pre-fills Descending Order as true; at execution an absent value falls
            // back to false instead.
            context.AddProperty("Descending Order").NotRequired().WithBooleanBrowser().WithDefaultValue(true);
            // Limit is optional and uses the shared Constants.DefaultLimit both here and at
            // execution.
            context.AddProperty("Limit").NotRequired().WithDefaultValue(Constants.DefaultLimit);

            IEnumerable<string> options = context.GetSortOrderOptions<AutomationRequestHistory>();

            context.AddProperty("Order By")
                .WithDefaultValue("History ID")
                .WithListBrowser(options)
                .NotRequired();

            context.AddFiltersFor<AutomationRequestHistory>();
            context.AddOutputsForCollectionOf<AutomationRequestHistory>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            var requestId = context.GetRequestId();
            LogInfo(string.Format("Retrieving history for request {0} ...", requestId));

            var history = context.Requests
                .History(requestId)
                .List(options =>
                {
                    options.Limit = context.GetValueOrDefault("Limit", Constants.DefaultLimit);
                    options.Descending = context.GetValueOrDefault("Descending Order", false);
                    options.OrderBy = context.ResolveSortOrder<AutomationRequestHistory>();
                    options.Filters.AddRange(context.GetFilters<AutomationRequestHistory>());
                });

            context.Publish(history);
            // The count goes out twice: as published data named Request History Count and through
            // the History Count property.
            context.Publish("Request History Count", history.Count);
            HistoryCount = history.Count;

            LogInfo(string.Format("Retrieved {0} history records for request {1}.", history.Count, requestId));
        }


    }
}
