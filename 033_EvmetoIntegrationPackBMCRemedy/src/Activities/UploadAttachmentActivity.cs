/*
 * Takes a Request ID on a chosen data form and calls the form context's UploadAttachment for it.
 * Choosing a form triggers a redesign that adds the upload inputs, then the same update inputs as
 * Update Request, plus File Path and Remedy Field string outputs. Validate requires a non-empty ID
 * before the upload runs.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Upload Attachment", ShowFilters = false)]
    public class UploadAttachmentActivity : RemedyActivityBase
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
                .AddInputsForUploadAttachment();

            // A second WithForm call adds the update-request inputs after the upload inputs.
            context.WithForm(Form)
                .AddInputsToUpdateRequest();

            context.AddOutput("File Path").AsString();
            context.AddOutput("Remedy Field").AsString();
        }

        protected override void Validate(IValidationContext context)
        {
            context.VerifyThat("Request ID").IsNotNullOrEmpty();
        }

        protected override void Execute(IExecuteContext context)
        {
            context.WithForm(Form).UploadAttachment(RequestId);
        }
    }
}
