/*
 * Deletes one or more comments from one Jira issue and writes each comment id after its delete
 * call returns.
 */
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Atlassian.Jira;

namespace Evmeto.Atlassian.Jira.Commands
{
    [Cmdlet(VerbsCommon.Remove, "JiraIssueComment")]
    [OutputType(typeof(long))]
    public class RemoveCommentCommand : JiraCommandBase
    {
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(
            Mandatory = true,
            ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long[] CommentId { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            // Each id is turned into a string for the client call. A failing delete ends the loop,
            // so later ids are neither deleted nor written.
            foreach(var commentId in CommentId)
            {
                JiraClient.DeleteComment(IssueKey, commentId.ToString());
                WriteObject(commentId);
            }
        }
    }
}
