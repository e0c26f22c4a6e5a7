using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the comments of the specified issue
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueComment")]
    [OutputType(typeof(PSObject))]
    public class GetIssueCommentCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKeys to get comments for
        /// </summary>
        [ActivityInput]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Called once for each piped IssueKey, with each comment written as its own pipeline
            // object.
            WriteObjects(domainMapper.GetIssueComments(IssueKey));
        }
    }
}
