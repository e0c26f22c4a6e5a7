/*
 * Defines an Orchestrator activity that uploads a local file as an attachment to a ServiceNow
 * record. Design offers a file browser, a table browser and an optional content type list. Execute
 * uses the chosen content type or infers one from the file path, sends an InsertAttachmentCommand
 * through the context and publishes the resulting attachment.
 */
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Upload Attachment", ShowFilters = false)]
    public class UploadAttachmentActivity : ServiceNowActivityBase
    {
        [ActivityInput(Names.TargetTable), ActivityOutput(Names.TargetTable)]
        public string TargetTable { get; set; }

        [ActivityInput(Names.TargetRecordSysId), ActivityOutput(Names.TargetRecordSysId)]
        public string TargetRecordSysId { get; set; }

        [ActivityInput(Names.FilePath)]
        public string FilePath { get; set; }

        [ActivityOutput(Names.Attachment)]
        public PublishedAttachment Attachment { get; set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput(Names.FilePath).WithFileBrowser();
            context.AddInput(Names.TargetTable).WithTableBrowser();
            // Content Type exists only as a designer input, so Execute reads it by name rather
            // than through a property.
            context.AddInput(Names.ContentType).NotRequired().WithListBrowser(MediaTypes);
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty(Names.TargetTable);
            validate.IsNotNullOrEmpty(Names.TargetRecordSysId);
            validate.IsNotNullOrEmpty(Names.FilePath);
        }

        protected override void Execute(ExecuteContext context)
        {
            // A missing or empty Content Type falls back to the media type guessed from the file
            // path, so for example a file ending in .txt gets whatever MimeType maps that
            // extension to.
            var mediaType = context.GetValue(Names.ContentType)?.AsString();
            if (mediaType.IsNullOrEmpty())
                mediaType = MimeType.SelectMimeType(FilePath).MediaType;

            var command = new InsertAttachmentCommand()
            {
                FilePath = FilePath,
                ContentType = mediaType,
                Target = TargetRecordSysId,
                TargetTable = TargetTable
            };

            // The published attachment is whatever the context returns for the upload.
            Attachment = context.UploadAttachment(command);
        }

        /// <summary>
        /// Built once per class as a deferred query, so the distinct, alphabetically sorted media
        /// types are recomputed each time the list is enumerated.
        /// </summary>
        private static readonly IEnumerable<string> MediaTypes = MimeType.AllMimeTypes.Select(x => x.MediaType).Distinct().OrderBy(x => x);
    }
}
