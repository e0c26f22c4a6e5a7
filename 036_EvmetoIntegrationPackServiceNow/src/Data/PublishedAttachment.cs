/*
 * Publishes attachment metadata as Orchestrator activity output: ActivityData marks the class, and
 * each ActivityOutput string is the name under which the property appears. The constructor copies
 * an attachment's details and records where its file sits in a given directory.
 */
using System;
using System.IO;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    [ActivityData]
    public class PublishedAttachment
    {
        public PublishedAttachment(Attachment attachment, string directoryPath)
        {
            ContentType = attachment.ContentType;
            CreatedBy = attachment.CreatedBy;
            CreatedOn = attachment.CreatedOn;
            FileName = attachment.FileName;
            // Only the path is computed here, and nothing writes the file; for example, directory
            // "C:\Temp" and file "log.txt" give "C:\Temp\log.txt".
            FilePath = Path.Combine(directoryPath, attachment.FileName);
            FileSize = attachment.Size;
            UpdatedBy = attachment.UpdatedBy;
            UpdatedOn = attachment.UpdatedOn;
        }

        [ActivityOutput("Content type")]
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
