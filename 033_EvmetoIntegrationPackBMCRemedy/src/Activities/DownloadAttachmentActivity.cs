/*
 * Takes a Request ID on a chosen data form and calls the form context's DownloadAttachment for it.
 * Choosing a form triggers a redesign that adds the form's download inputs and four string
 * outputs: Download Folder, Remedy Field, File Path and Downloaded. This class declares those
 * outputs but never sets them.
 */
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    [Activity("Download Attachment", ShowFilters = false)]
    public class DownloadAttachmentActivity : RemedyActivityBase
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
                .AddInputsForDownloadAttachment();

            // These outputs are declared only at design time, and Execute publishes nothing
            // itself, so whatever DownloadAttachment publishes must use these exact names.
            context.AddOutput("Download Folder").AsString();
            context.AddOutput("Remedy Field").AsString();
            context.AddOutput("File Path").AsString();
            context.AddOutput("Downloaded").AsString();
        }

        protected override void Validate(IValidationContext context)
        {
            // The base Validate runs this after its application and form checks, and the base
            // Execute calls it before the download.
            context.VerifyThat("Request ID").IsNotNullOrEmpty();
        }

        protected override void Execute(IExecuteContext context)
        {
            context.WithForm(Form).DownloadAttachment(RequestId);
        }
    }
}
