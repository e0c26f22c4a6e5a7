/*
 * Adds a comment to one Jira issue as a PowerShell cmdlet. The bound issue key, comment text and
 * optional visibility go to the DomainMapper in one call, and the object it returns is written to
 * the pipeline.
 */
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    [OutputType(typeof(PSObject))]
    [Cmdlet(VerbsCommon.Add, "JiraIssueComment")]
    public class AddCommentCommand : JiraCommandBase
    {
        /// <summary>
        /// Binds either from a piped string or from an IssueKey property on piped objects.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipelineByPropertyName = true, ValueFromPipeline = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        [Parameter(Mandatory = true)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string Comment { get; set; }

        [Parameter(Mandatory = false)]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        public string Visibility { get; set; }

        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            var comment = domainMapper.AddIssueComment(IssueKey, Comment, Visibility);
            WriteObject(comment);
        }
    }
}
