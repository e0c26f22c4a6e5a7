/*
 * Deletes one request, named by Request ID, from a data form chosen in the designer. Validate adds
 * a non-empty check on the ID to the base class's application and form checks. The base Execute
 * runs that validation before this class calls DeleteRequest.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Delete Request", ShowFilters = false)]
    public class DeleteRequestActivity : RemedyActivityBase
    {
        [ActivityInput("Request ID")]
        [ActivityOutput("Request ID", "The ID of the request that was deleted.")]
        public string RequestId { get; set; }

        protected override void Design(IDesignContext context)
        {
            context.AddInput("Remedy Application")
                .WithListBrowser(context.Applications)
                .WithRedesign();
        }

        protected override void Redesign(IDesignContext context)
        {
            Design(context);
            // This form input has no WithRedesign, so choosing a form does not trigger another
            // redesign and no form-specific inputs are added.
            context.AddInput("Remedy Form")
                .WithListBrowser(context.WithApplication(Application).DataForms);
        }

        protected override void Validate(IValidationContext context)
        {
            context.VerifyThat("Request ID").IsNotNullOrEmpty();
        }

        protected override void Execute(IExecuteContext context)
        {
            context.WithForm(Form).DeleteRequest(RequestId);
        }
    }
}
