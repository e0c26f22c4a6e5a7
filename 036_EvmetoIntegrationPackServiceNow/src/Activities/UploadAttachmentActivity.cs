/*
 * Orchestrator activity that uploads a local file as an attachment to a ServiceNow record. Design
 * adds a file picker, a target table picker and an optional content type list, and publishes the
 * outputs of the ecc_queue table. Execute fills in a content type from the file when none is
 * given, builds an InsertAttachmentCommand and hands it to the execute context.
 */
using MimeType = Evmeto.IntegrationLibrary.ServiceNow.Data.MimeType;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Microsoft.SystemCenter.Orchestrator.Integration.Activity("Upload Attachment", ShowFilters = false)]
    public class UploadAttachmentActivity : ServiceNowActivityBase
    {
        /// <summary>
        /// Deferred LINQ query over the known MIME types, with duplicates removed and the rest
        /// sorted, so the list browser offers each media type once, in order.
        /// </summary>
        private static readonly IEnumerable<string> MediaTypes = MimeType.AllMimeTypes.Select(x => x.MediaType).Distinct().OrderBy(x => x);

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Target table")]
        public string TargetTable { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Target")]
        public string Target { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Attachment"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Attachment", Description = "The path of the file that was uploaded.")]
        public string Attachment { get; set; }

        [Microsoft.SystemCenter.Orchestrator.Integration.ActivityInput("Content type"), Microsoft.SystemCenter.Orchestrator.Integration.ActivityOutput("Content type", Description = "The MIME type of the attachment.")]
        public string ContentType { get; set; }

        protected override void Design(DesignContext context)
        {
            // None of these three inputs calls WithRedesign, so the form is fixed and never
            // rebuilt when a value changes.
            context.AddInput("Attachment").WithFileBrowser();
            context.AddInput("Target table").WithTableBrowser();
            context.AddInput("Content type").NotRequired().WithListBrowser(MediaTypes);

            context.AddOutputsForTable("ecc_queue");
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Target table");
            validate.IsNotNullOrEmpty("Target");
            validate.IsNotNullOrEmpty("Attachment");
        }

        protected override void Execute(ExecuteContext context)
        {
            if (ContentType.IsNullOrEmpty())
            {
                // SelectMimeType works from the attachment path. Overwriting the property also
                // makes the Content type output report the type that was actually sent.
                ContentType = MimeType.SelectMimeType(Attachment).MediaType;
            }

            var command = new InsertAttachmentCommand
            {
                Attachment = Attachment,
                ContentType = ContentType,
                Target = Target,
                TargetTable = TargetTable
            };

            context.UploadAttachment(command);
        }
    }
}
