/*
 * Downloads the attachments of one ServiceNow record into a local folder and publishes one data
 * item per file. Validate requires the table, the record Sys ID and the folder. The optional file
 * mask goes to DownloadAttachment as given and may be null. Execute stores the returned list, and
 * AttachmentCount and the per-attachment outputs are read from that list afterwards.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Activities
{
    [Activity("Download Attachment", ShowFilters = false, ShowInputs = true)]
    public class DownloadAttachmentActivity : ServiceNowActivityBase
    {
        [ActivityInput("Table Name")]
        [ActivityOutput("Table Name", "The name of the ServiceNow table.")]
        public string TableName { get; set; }
        [ActivityInput("Record Sys ID")]
        [ActivityOutput("Record Sys ID", "The Sys ID of the record that contains the attachments.")]
        public string RecordSysId { get; set; }
        [ActivityInput("Destination Folder")]
        [ActivityOutput("Destination Folder", "The folder that contains that attachments that were downloaded.")]
        public string DestinationFolder { get; set; }
        [ActivityInput("File Mask", Optional = true)]
        public string FileMask { get; set; }

        [ActivityOutput("Attachment Count","The number of attachments that were downloaded.")]
        public int AttachmentCount { get { return Attachments?.Count ?? 0; } }

        /// <summary>
        /// Published as a collection, with each PublishedAttachment carrying its own output fields.
        /// </summary>
        [ActivityOutput]
        public ICollection<PublishedAttachment> Attachments { get; private set; }

        protected override void Design(DesignContext context)
        {
            context.AddInput("Table Name").WithTableBrowser();
            context.AddInput("Record Sys ID");
            context.AddInput("Destination Folder").WithFolderBrowser();
        }

        public override void Validate(IValidateContext validate)
        {
            validate.IsNotNullOrEmpty("Table Name");
            validate.IsNotNullOrEmpty("Record Sys ID");
            validate.IsNotNullOrEmpty("Destination Folder");
        }

        protected override void Execute(ExecuteContext context)
        {
            // ToList enumerates the returned sequence once at this point, so the count and the
            // published items read a fixed list instead of enumerating it again.
            Attachments = context.DownloadAttachment(TableName, RecordSysId, FileMask, DestinationFolder).ToList();
        }
    }
}
