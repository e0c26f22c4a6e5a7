/*
 * Retrieves requests from a chosen data form with optional filters, paging and sorting, and
 * exposes how many were retrieved. Choosing a form triggers a redesign that adds filters, the
 * form's outputs and an optional Order By list of all the form's fields. Execute reads Order By as
 * a string and passes it, with Starting At, Maximum Requests and Ascending Order, to
 * GetAndPublishRequests.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Get Requests")]
    public class GetRequestsActivity : RemedyActivityBase
    {
        public GetRequestsActivity()
        {
            // Keeps the property true, matching the input's declared Default, when no value is
            // assigned.
            AscendingOrder = true;
        }

        /// <summary>
        /// This is an int, so it stays 0 when the optional input is not set; Maximum Requests
        /// behaves the same way.
        /// </summary>
        [ActivityInput("Starting At", Optional = true)]
        [ActivityOutput("Starting At")]
        public int FirstRequest { get; set; }

        [ActivityInput("Maximum Requests", Optional = true)]
        [ActivityOutput("Maximum Requests")]
        public int MaxItems { get; set; }

        [ActivityInput("Ascending Order", Optional = true, Default = true)]
        [ActivityOutput("Ascending Order")]
        public bool AscendingOrder { get; set; }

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
                .AddFilters()
                .AddOutputs();

            context.AddInput("Order By")
                .WithListBrowser(context.WithForm(Form).AllFields)
                .NotRequired();
        }

        protected override void Execute(IExecuteContext context)
        {
            // Order By is added with NotRequired, so this value may be empty when it reaches
            // GetAndPublishRequests.
            var sortBy = context.GetInputValue("Order By").AsString();

            RequestCount = context.WithForm(Form)
                .GetAndPublishRequests(sortBy, FirstRequest, MaxItems, AscendingOrder);
        }
    }
}
