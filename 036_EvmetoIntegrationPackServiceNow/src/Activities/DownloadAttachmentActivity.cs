/*
 * Defines an Orchestrator activity that saves the attachments of one ServiceNow record into a
 * local folder. An optional file mask narrows which attachments are saved. The execute context
 * creates the folder if needed, fetches and writes each file, and returns one published item per
 * file, which becomes the Attachments output. The count output is derived from that collection.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Activities
{
    [Activity("Download Attachment", ShowFilters = false, ShowInputs = true)]
    public class DownloadAttachmentActivity : ServiceNowActivityBase
    {
        [ActivityInput("Table Name")]
        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName { get; set; }

        [ActivityInput("Sys ID")]
        [ActivityOutput("Sys ID", "The Sys ID of the record that contains the attachments.")]
        public string SysId { get; set; }

        [ActivityInput("Destination Folder")]
        [ActivityOutput("Destination Folder", "The folder that contains that attachments that were downloaded.")]
        public string DestinationFolder { get; set; }

        /// <summary>
        /// Optional; when left empty every attachment on the record is downloaded, otherwise only
        /// file names matching the mask.
        /// </summary>
        [ActivityInput("File Mask", Optional = true)]
        public string FileMask { get; set; }

        [ActivityOutput("Attachment Count", "The number of attachments that were downloaded.")]
        public int AttachmentCount => Attachments?.Count ?? 0;

        [ActivityOutput]
        public ICollection<PublishedAttachment> Attachments { get; private set; }
        
        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name").WithTableBrowser();
            context.AddInput("Sys ID");
            context.AddInput("Destination Folder").WithFolderBrowser();
        }

        public override void Validate(Data.IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
            validate.IsNotNullOrEmpty("Sys ID");
            validate.IsNotNullOrEmpty("Destination Folder");
        }

        protected override void Execute(ExecuteContext context)
        {
            // DownloadAttachment is a lazy iterator, so ToList is what actually runs the folder
            // creation and file writes inside Execute; without it nothing would be downloaded
            // until the collection was enumerated.
            Attachments = context.DownloadAttachment(TableName, SysId, FileMask, DestinationFolder).ToList();
        }
    }
}
