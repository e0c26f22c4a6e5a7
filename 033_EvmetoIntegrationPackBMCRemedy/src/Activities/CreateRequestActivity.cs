/*
 * Creates a request in a form chosen from the application's RegularForms list and exposes the new
 * request's ID. Choosing a form triggers a redesign that adds the inputs for a new request.
 * Execute reads none of those inputs itself: it calls CreateRequest on the selected form and
 * stores the ID that comes back.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Create Request", ShowFilters = false)]
    public class CreateRequestActivity : RemedyActivityBase
    {
        [ActivityOutput("Request ID", "The ID of the request that was created.")]
        public string RequestId { get; private set; }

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
                .WithListBrowser(context.WithApplication(Application).RegularForms)
                .WithRedesign();

            context.WithForm(Form)
                .AddInputsForNewRequest();
        }

        protected override void Execute(IExecuteContext context)
        {
            RequestId = context.WithForm(Form).CreateRequest();
        }
    }
}
