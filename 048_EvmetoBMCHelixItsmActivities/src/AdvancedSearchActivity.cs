/*
 * Runs a free-text query against the chosen Helix form and publishes each matching entry as
 * activity output. At design time it adds inputs for field labels, paging, sort column and sort
 * direction, plus outputs for all fields. At run time it reads those same input names back into a
 * get-entries request and publishes the result, with the count in Request Count. Each paging input
 * can appear under either of two names, and both design and execution accept either name.
 */
using Evmeto.BMC.Helix.Itsm.Activities.Internal;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities
{
    [Activity("Advanced Search", ShowFilters = false)]
    public class AdvancedSearchActivity : HelixActivityBase
    {
        [ActivityInput("Search Criteria")]
        public string QueryText { get; set; }

        [ActivityOutput("Request Count", "The number of entries that were retrieved.")]
        public int RequestCount { get; private set; }

        protected override void DesignActivityCore(HelixDesignContext designer)
        {
            // Because of WithRedesign, toggling this switch rebuilds the inputs and outputs.
            designer.AddInput("Use Field Labels")
                    .WithBooleanBrowser()
                    .WithDefaultValue(designer.UseFieldLabels)
                    .WithRedesign();

            const string offsetAlias = "Starting At";
            // If a value is stored under "Starting At", the input keeps that name and value.
            // Otherwise "Offset" is offered, defaulting to its own stored value or 0.
            if (designer.GetValueOrDefault<int?>(offsetAlias) == null)
            {
                var propertyValue = designer.GetValueOrDefault("Offset", 0);
                designer.AddInput("Offset")
                        .WithDefaultValue(propertyValue)
                        .NotRequired();
            }
            else
            {
                designer.AddInput(offsetAlias)
                        .WithDefaultValue(designer.GetValueOrDefault<int?>(offsetAlias))
                        .NotRequired();
            }

            const string limitAlias = "Maximum Requests";
            // The limit follows the same choice. With nothing stored, "Limit" defaults to the
            // configured Default Limit.
            if (designer.GetValueOrDefault<int?>(limitAlias) == null)
            {
                var propertyValue = designer.GetValueOrDefault("Limit", Configuration.DefaultLimit);
                designer.AddInput("Limit")
                        .WithDefaultValue(propertyValue)
                        .NotRequired();
            }
            else
            {
                designer.AddInput(limitAlias)
                        .WithDefaultValue(designer.GetValueOrDefault<int?>(limitAlias))
                        .NotRequired();
            }

            designer.AddInput("Order By")
                    .WithListBrowser(designer.FieldNames)
                    .NotRequired();

            designer.AddInput("Ascending Order")
                    .NotRequired()
                    .WithDefaultValue(false)
                    .WithBooleanBrowser();

            designer.AddOutputsForAllFields();
        }

        protected override void ExecuteActivityCore(HelixExecuteContext context)
        {
            QueryText.ThrowIfNullOrEmpty(()=>ExceptionFactory.MissingPropertyException("Search Criteria"));

            LogInfo($"Retrieving entries from '{FormName}' using the query '{QueryText}'");

            var entries = context.GetEntries(request =>
            {
                request.ExternalQuery = QueryText;
                // Offset stays null when neither name has a value.
                request.Offset = context.GetPropertyOrDefault<int?>("Offset") ?? context.GetPropertyOrDefault<int?>("Starting At");
                // Limit falls back through both names and then the configuration. With neither
                // input set and Default Limit at 500, the request asks for 500 entries.
                request.Limit = context.GetPropertyOrDefault<int?>("Limit") ?? context.GetPropertyOrDefault("Maximum Requests", Configuration.DefaultLimit);
                request.IsAscending = context.GetPropertyOrDefault("Ascending Order", false);
                request.Sort = context.GetPropertyOrDefault<string>("Order By");
                request.Fields = context.GetPropertyOrDefault<string>("Fields to Include");
            });

            // PublishEntries returns the number of entries it published, and that becomes Request
            // Count.
            RequestCount = context.PublishEntries(entries);

            LogInfo($"Retrieved {RequestCount} entries from '{FormName}'");
        }
    }
}
