/*
 * Describes one work log entry as Orchestrator activity data. Every property is published as an
 * output and can be used as a filter under the display name in its attributes, so renaming an
 * attribute string changes what runbooks see. The Author fields name who logged the work, and the
 * Update Author fields name who last changed the entry.
 */
using System;
using Newtonsoft.Json;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [ActivityData]
    public class IssueWorkLog
    {
        [ActivityOutput("Work Log Id")]
        [ActivityFilter("Work Log Id")]
        public string Id { get; set; }

        [ActivityOutput("Restricted To")]
        [ActivityFilter("Restricted To")]
        public string RestrictedTo { get; set; }

        [ActivityOutput("Author Name")]
        [ActivityFilter("Author Name")]
        public string AuthorName { get; set; }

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

        [ActivityOutput("Comment")]
        [ActivityFilter("Comment")]
        public string Comment { get; set; }

        [ActivityOutput("Update Author Name")]
        [ActivityFilter("Update Author Name")]
        public string UpdateAuthorName { get; set; }

        [ActivityOutput("Update Author Account Id")]
        [ActivityFilter("Update Author Account Id")]
        public string UpdateAuthorAccountId { get; set; }

        [ActivityOutput("Update Author Display Name")]
        [ActivityFilter("Update Author Display Name")]
        public string UpdateAuthorDisplayName { get; set; }

        [ActivityOutput("Update Author Email Address")]
        [ActivityFilter("Update Author Email Address")]
        public string UpdateAuthorEmailAddress { get; set; }

        [ActivityOutput("Update Author Active")]
        [ActivityFilter("Update Author Active")]
        public bool UpdateAuthorActive { get; set; }

        [ActivityOutput("Created Date")]
        [ActivityFilter("Created Date")]
        public DateTime CreatedDate { get; set; }

        [ActivityOutput("Updated Date")]
        [ActivityFilter("Updated Date")]
        public DateTime UpdatedDate { get; set; }

        [ActivityOutput("Started Date")]
        [ActivityFilter("Started Date")]
        public DateTime StartedDate { get; set; }

        [ActivityOutput("Time Spent")]
        [ActivityFilter("Time Spent")]
        public string TimeSpent { get; set; }
    }
}
