using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// A representation of an attachment added to a Jira issue
    /// </summary>
    [ActivityData]
    public class IssueAttachment
    {
        /// <summary>
        /// Gets the Id of the attachment.
        /// </summary>
        [ActivityOutput("Attachment Id")]
        [ActivityFilter("Attachment Id")]
        public int Id { get; set; }

        /// <summary>
        /// Gets the size of the attached file.
        /// </summary>
        [ActivityOutput("File Size")]
        [ActivityFilter("File Size")]
        public int FileSize { get; set; }

        /// <summary>
        /// Gets the name of the attached file.
        /// </summary>
        [ActivityOutput("Filename")]
        [ActivityFilter("Filename")]
        public string FileName { get; set; }
         
        /// <summary>
        /// Gets the MIME type of the attached file.
        /// </summary>
        [ActivityOutput("Mime Type")]
        [ActivityFilter("Mime Type")]
        public string MimeType { get; set; }

        /// <summary>
        /// Gets the name of the author.
        /// </summary>
        [ActivityOutput("Author Name")]
        [ActivityFilter("Author Name")]
        public string AuthorName { get; set; }

        /// <summary>
        /// Each property is published as an output and usable as a filter under the same display
        /// name.
        /// </summary>
        [ActivityOutput("Author Account Id")]
        [ActivityFilter("Author Account Id")]
        public string AuthorAccountId { get; set; }

        [ActivityOutput("Author Display Name")]
        [ActivityFilter("Author Display Name")]
        public string AuthorDisplayName { get; set; }

        [ActivityOutput("Author Email Address")]
        [ActivityFilter("Author Email Address")]
        public string AuthorEmailAddress { get; set; }

        [ActivityOutput("Author Active")]
        [ActivityFilter("Author Active")]
        public bool AuthorActive { get; set; }

        /// <summary>
        /// Filtering compares against this DateTime as stored, with no conversion to local time.
        /// </summary>
        [ActivityOutput("Created Date")]
        [ActivityFilter("Created Date")]
        public DateTime CreatedDate { get; set; }

    }
}
