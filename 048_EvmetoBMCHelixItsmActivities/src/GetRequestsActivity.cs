/*
 * Retrieves entries from a Helix form, either a single entry by request ID or a filtered, sorted
 * and paged set, and publishes each one as activity output. At design time the "Search By" input
 * triggers a redesign, and its value decides which inputs are shown. At run time the same input
 * chooses the execution path. Both paths fetch and publish entries through HelixExecuteContext and
 * set RequestCount.
 */
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Linq;
using Evmeto.BMC.Helix.Itsm.Core;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
	/// <summary>
	/// Represents an activity that gets requests.
	/// </summary>
    [Activity("Get Requests")]
    public class GetRequestsActivity : HelixActivityBase
	{
		/// <summary>
		/// Gets or sets the number of requests that were retrieved.
		/// </summary>
		/// <value>The number of requests retrieved.</value>
		[ActivityOutput("Request Count", "The number of requests that were retrieved.")]
		public int RequestCount { get; private set; }

        /// <summary>
        /// Defines an activity using the specified <paramref name="designer"/>.
        /// </summary>
        /// <param name="designer">An <see cref="HelixDesignContext"/> containing the form specification to use for designing the activity.</param>
        protected override void DesignActivityCore(HelixDesignContext designer)
		{
			// Toggling this input redesigns the activity so that field lists and outputs switch
			// between labels and names.
			designer.AddInput("Use Field Labels")
				.WithBooleanBrowser()
				.WithDefaultValue(designer.UseFieldLabels)
				.WithRedesign();

            // Without a saved value, "Filters" is used, so a new activity starts with the filter
            // inputs.
            var searchBy = designer.GetValueOrDefault("Search By", "Filters");

            designer.AddInput("Search By")
                .WithDefaultValue(searchBy)
                .WithListBrowser("Filters", "Request ID")
                .WithRedesign();

            switch (searchBy)
			{
                case "Request ID":
					designer.AddInput("Request ID").Required();
					designer.AddInput("Fields to Include").NotRequired();
					break;

				case "Filters":
					// Whichever paging input already holds a value is kept; "Offset", defaulting
					// to 0, is shown when "Starting At" has none.
					var offset = designer.GetValueOrDefault<int?>("Starting At");

					if (!offset.HasValue)
					{
						offset = designer.GetValueOrDefault<int>("Offset", 0);
						designer.AddInput("Offset").WithDefaultValue(offset).NotRequired();
					}
					else
					{
						designer.AddInput("Starting At").WithDefaultValue(offset).NotRequired();
					}

					var maxRequests = designer.GetValueOrDefault<int?>("Maximum Requests");

					// The same rule applies to the size limit: "Maximum Requests" is kept if set,
					// otherwise "Limit" is added with Configuration.DefaultLimit as its default.
					if (!maxRequests.HasValue)
					{
						maxRequests = designer.GetValueOrDefault<int>("Limit", Configuration.DefaultLimit);
						designer.AddInput("Limit").WithDefaultValue(maxRequests).NotRequired();
					}
					else
					{
						designer.AddInput("Maximum Requests").WithDefaultValue(maxRequests).NotRequired();
					}

					designer.AddInput("Fields to Include").NotRequired();
					designer.AddInput("Ascending Order").NotRequired().WithDefaultValue(false).WithBooleanBrowser();
					designer.AddInput("Order By").WithListBrowser(designer.FieldNames).NotRequired();
					// Field filters are only offered in Filters mode; a request ID lookup has
					// none.
					designer.AddFiltersForAllFields();
					break;
            }


			// Outputs for every field are added in both modes, because published entries carry the
			// field values.
			designer.AddOutputsForAllFields();
		}

        /// <summary>
        /// Executes the activity within the specified <paramref name="context"/>.
        /// </summary>
        /// <param name="context">The context in which the activity should be resolved.</param>
        protected override void ExecuteActivityCore(HelixExecuteContext context)
		{
			var searchBy = context.GetPropertyOrDefault<string>("Search By", "Filters");

			// A value that matches neither case runs nothing and leaves RequestCount at 0.
			switch (searchBy)
			{
				case "Filters":
					ExecuteUsingFilters(context);
					return;

				case "Request ID":
					ExecuteUsingEntryId(context);
					return;
			}
		}

		private void ExecuteUsingEntryId(HelixExecuteContext context)
		{
			var requestId = context.GetRequiredProperty<string>("Request ID");
			var fields = context.GetPropertyOrDefault<string>("Fields to Include");

			LogInfo($"Retrieving entry {requestId} from '{FormName}'");

			var entry = context.GetEntry(requestId, fields);
			context.PublishEntry(entry);
			RequestCount = 1;

			LogInfo($"Retrieved entry {requestId} from '{FormName}'");
		}

		private void ExecuteUsingFilters(HelixExecuteContext context)
		{
			LogInfo($"Retrieving entries from '{FormName}'");

			var entries = context.GetEntries(request =>
											 {
												 request.IsAscending = context.GetPropertyOrDefault<bool>("Ascending Order", false);
												 request.Sort = context.GetPropertyOrDefault<string>("Order By");
												 // "Offset" takes precedence over "Starting At". For
												 // example, with Offset unset and Starting At set to
												 // 20, the offset is 20.
												 request.Offset = context.GetPropertyOrDefault<int?>("Offset") ?? context.GetPropertyOrDefault<int?>("Starting At");
												 // The limit falls back from "Limit" to "Maximum
												 // Requests" to Configuration.DefaultLimit.
												 request.Limit = context.GetPropertyOrDefault<int?>("Limit") ?? context.GetPropertyOrDefault<int>("Maximum Requests", Configuration.DefaultLimit);
												 request.Fields = context.GetPropertyOrDefault<string>("Fields to Include");
												 request.Filters = context.Filters;
											 });

			// PublishEntries adds one to the count per published entry, so the count equals the
			// number of returned entries.
			RequestCount = context.PublishEntries(entries);

			LogInfo($"Retrieved {RequestCount} entries from'{FormName}'");
		}
    }
}
