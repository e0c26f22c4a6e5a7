/*
 * Publishes the metadata of one downloaded attachment as Orchestrator output fields. The
 * constructor copies the attachment's Sys ID, content type, size, and creation and update details,
 * and adds a local file path.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.IO;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    [ActivityData]
    public class PublishedAttachment
    {
        public PublishedAttachment(Attachment attachment, string directoryPath)
        {
            AttachmentSysId = attachment.SysId;
            ContentType = attachment.ContentType;
            CreatedBy = attachment.CreatedBy;
            CreatedOn = attachment.CreatedOn;
            FileName = attachment.FileName;
            // The path is only built, not checked. The directory and file name are joined with
            // Path.Combine, so "C:\Downloads" and "report.pdf" give "C:\Downloads\report.pdf"
            // whether or not the file exists.
            FilePath = Path.Combine(directoryPath, attachment.FileName);
            FileSize = attachment.Size;
            UpdatedBy = attachment.UpdatedBy;
            UpdatedOn = attachment.UpdatedOn;
        }

        [ActivityOutput("Attachment Sys ID")]
        public string AttachmentSysId { get; set; }
        [ActivityOutput("Content Type")]
        public string ContentType { get; set; }
        [ActivityOutput("Created By")]
        public string CreatedBy { get; set; }
        [ActivityOutput("Created On")]
        public DateTime CreatedOn { get; set; }
        [ActivityOutput("File Name")]
        public string FileName { get; set; }
        [ActivityOutput("File Path")]
        public string FilePath { get; set; }
        [ActivityOutput("File Size (bytes)")]
        public long FileSize { get; set; }
        [ActivityOutput("Updated By")]
        public string UpdatedBy { get; set; }
        [ActivityOutput("Updated On")]
        public DateTime UpdatedOn { get; set; }
    }
}
