/*
 * Updates one existing request, named by Request ID, on a chosen data form. Choosing a form
 * triggers a redesign that adds the form's update inputs. Validate requires a non-empty ID on top
 * of the base checks. Execute hands the ID to UpdateRequest and reads no other inputs itself.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Update Request", ShowFilters = false)]
    public class UpdateRequestActivity : RemedyActivityBase
    {
        [ActivityInput("Request ID")]
        [ActivityOutput("Request ID", "The ID of the request that was created.")]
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
            context.AddInput("Remedy Form")
                .WithListBrowser(context.WithApplication(Application).DataForms)
                .WithRedesign();

            context.WithForm(Form)
                .AddInputsToUpdateRequest();
        }

        protected override void Validate(IValidationContext context)
        {
            context.VerifyThat("Request ID").IsNotNullOrEmpty();
        }

        protected override void Execute(IExecuteContext context)
        {
            // Nothing is published here; the Request ID output is the same property as the input,
            // so it carries the input value.
            context.WithForm(Form).UpdateRequest(RequestId);
        }
    }
}
