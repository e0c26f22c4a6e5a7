/*
 * Replaces the text and optional visibility of one existing comment on one Jira issue and writes
 * the comment id back. The body is built with the same factory method used to add a comment. It is
 * then sent to UpdateComment with the id as a string.
 */
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;

namespace Evmeto.Atlassian.Jira.Commands
{
    [Cmdlet(VerbsCommon.Set, "JiraIssueComment")]
    [OutputType(typeof(long))]
    public class SetCommentCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long CommentId { get; set; }

        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string Visibility { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var requestPayload = RequestFactory.BuildAddCommentRequest(Comment, Visibility);
            JiraClient.UpdateComment(IssueKey, CommentId.ToString(), requestPayload);

            WriteObject(CommentId);
        }
    }
}
