/*
 * Lists the attachment records of one request. Design adds Request ID, optional Limit, Descending
 * Order and Order By properties, attachment filters and collection outputs. Execute passes those
 * values to the request's attachment list call, publishes the records and sets AttachmentCount to
 * the number returned.
 */
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.AutomationPortal
{
    [Activity("Get Request Attachment")]
    public sealed class GetRequestAttachmentActivity : ActivityBase
    {
        [ActivityOutput("Attachment Count", "The number of attachment records that were retrieved.")]
        public int AttachmentCount { get; private set; }

        protected override void HandleDesign(DesignContext context)
        {
            context.AddProperty("Request ID");

            context.AddProperty("Limit").NotRequired();
            // The designer default here is true, while Execute falls back to false when no value
            // arrives at run time.
            context.AddProperty("Descending Order").NotRequired().WithBooleanBrowser().WithDefaultValue(true);

            // Order By choices come from the sortable attachment fields, with Attachment ID
            // preselected.
            IEnumerable<string> sortOrderOptions = context.GetSortOrderOptions<AutomationAttachment>();

            context.AddProperty("Order By")
                .WithDefaultValue("Attachment ID")
                .WithListBrowser(sortOrderOptions)
                .NotRequired();

            context.AddFiltersFor<AutomationAttachment>();
            context.AddOutputsForCollectionOf<AutomationAttachment>();
        }

        protected override void HandleExecute(ExecuteContext context)
        {
            int requestId = context.GetRequestId();
            LogInfo($"Retrieving attachment records for request {requestId} ...");

            IList<AutomationAttachment> attachments = context.Requests.Attachments(requestId).List(options =>
            {
                options.Limit = context.GetValueOrDefault<int>("Limit", Constants.DefaultLimit);
                options.Descending = context.GetValueOrDefault<bool>("Descending Order", false);
                options.Filters.AddRange(context.GetFilters<AutomationAttachment>());
                options.OrderBy = context.ResolveSortOrder<AutomationAttachment>();
            });

            context.Publish(attachments);
            AttachmentCount = attachments.Count;

            LogInfo($"Retrieved {AttachmentCount} attachment records for request {requestId} ...");
        }
    }
}
