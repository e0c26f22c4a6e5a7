/*
 * Describes one issue comment as Orchestrator activity data. Each property is published as an
 * output and offered as a filter under the display name in its attributes, so renaming one of
 * those strings changes what runbooks see. The Author fields describe who wrote the comment, and
 * the Update Author fields describe who last changed it.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [ActivityData]
    public class IssueComment
    {
        [ActivityOutput("Comment Id")]
        [ActivityFilter("Comment Id")]
        public string Id { get; set; }

        [ActivityOutput("Viewable By")]
        [ActivityFilter("Viewable By")]
        public string ViewableBy { get; set; }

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
        public System.DateTime CreatedDate { get; set; }

        [ActivityOutput("Updated Date")]
        [ActivityFilter("Updated Date")]
        public System.DateTime UpdatedDate { get; set; }
    }
}
