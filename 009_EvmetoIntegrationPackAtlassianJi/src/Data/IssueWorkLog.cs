/*
 * Describes one work log entry as activity data. Each property is published as an output and as a
 * filter under the same display name.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    [ActivityData]
    public class IssueWorkLog
    {
        [ActivityOutput("Work Log Id"), ActivityFilter("Work Log Id")]
        public string Id { get; set; }
        /// <summary>
        /// Uses the name Restricted To, where comments use Viewable By.
        /// </summary>
        [ActivityOutput("Restricted To"), ActivityFilter("Restricted To")]
        public string RestrictedTo { get; set; }
        /// <summary>
        /// The author group is the creator; the Update Author group below repeats the same four
        /// values plus Active for the last editor.
        /// </summary>
        [ActivityOutput("Author Name"), ActivityFilter("Author Name")]
        public string AuthorName { get; set; }
        [ActivityOutput("Author Account Id"), ActivityFilter("Author Account Id")]
        public string AuthorAccountId { get; set; }
        [ActivityOutput("Author Display Name"), ActivityFilter("Author Display Name")]
        public string AuthorDisplayName { get; set; }
        [ActivityOutput("Author Email Address"), ActivityFilter("Author Email Address")]
        public string AuthorEmailAddress { get; set; }
        [ActivityOutput("Author Active"), ActivityFilter("Author Active")]
        public bool AuthorActive { get; set; }
        /// <summary>
        /// Work log text is published under the display name Comment, the same name used by
        /// IssueComment.
        /// </summary>
        [ActivityOutput("Comment"), ActivityFilter("Comment")]
        public string Comment { get; set; }
        [ActivityOutput("Update Author Name"), ActivityFilter("Update Author Name")]
        public string UpdateAuthorName { get; set; }
        [ActivityOutput("Update Author Account Id"), ActivityFilter("Update Author Account Id")]
        public string UpdateAuthorAccountId { get; set; }
        [ActivityOutput("Update Author Display Name"), ActivityFilter("Update Author Display Name")]
        public string UpdateAuthorDisplayName { get; set; }
        [ActivityOutput("Update Author Email Address"), ActivityFilter("Update Author Email Address")]
        public string UpdateAuthorEmailAddress { get; set; }
        [ActivityOutput("Update Author Active"), ActivityFilter("Update Author Active")]
        public bool UpdateAuthorActive { get; set; }
        /// <summary>
        /// The three dates are DateTime and read DateTime.MinValue when not set. Started can differ
        /// from Created, as AddWorkLogCommand takes its own DateStarted.
        /// </summary>
        [ActivityOutput("Created Date"), ActivityFilter("Created Date")]
        public DateTime CreatedDate { get; set; }
        [ActivityOutput("Updated Date"), ActivityFilter("Updated Date")]
        public DateTime UpdatedDate { get; set; }
        [ActivityOutput("Started Date"), ActivityFilter("Started Date")]
        public DateTime StartedDate { get; set; }
        /// <summary>
        /// Kept as a string, matching the TimeSpent strings sent in the work log commands.
        /// </summary>
        [ActivityOutput("Time Spent"), ActivityFilter("Time Spent")]
        public string TimeSpent { get; set; }
    }
}
