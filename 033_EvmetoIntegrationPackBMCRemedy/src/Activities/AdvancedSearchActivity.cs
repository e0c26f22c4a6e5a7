/*
 * Runs a free-text qualification against a chosen Remedy form and exposes how many requests
 * matched. Picking an application triggers a redesign that lists that application's data forms,
 * and picking a form triggers another that adds the form's outputs. At run time the base class
 * sets Form from the inputs before Execute passes QueryText through.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Advanced Search", ShowFilters = false)]
    public class AdvancedSearchActivity : RemedyActivityBase
    {
        [ActivityInput("Search Criteria")]
        [ActivityOutput("Search Criteria", "The qualification text.")]
        public string QueryText { get; set; }

        [ActivityOutput("Request Count", "The number of requests that were retrieved.")]
        public int RequestCount { get; private set; }

        protected override void Design(IDesignContext context)
        {
            context.AddInput("Remedy Application")
                .WithListBrowser(context.Applications)
                .WithRedesign();
        }

        protected override void Redesign(IDesignContext context)
        {
            Design(context);
            context.AddInput("Remedy Form")
                .WithListBrowser(context.WithApplication(Application).DataForms)
                .WithRedesign();

            context.WithForm(Form)
                .AddOutputs();
        }

        protected override void Execute(IExecuteContext context)
        {
            // The count returned by the form context becomes the Request Count output, and
            // QueryText is passed on unchanged as the qualification.
            RequestCount = context.WithForm(Form).GetAndPublishRequests(QueryText);
        }
    }
}
