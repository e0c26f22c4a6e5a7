using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Sets the specified issue's comment
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "JiraIssueComment")]
    [OutputType(typeof(PSObject))]
    public class SetIssueCommentCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKey to set comments for
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public string IssueKey { get; set; }

        /// <summary>
        /// Comment text to set
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public string Comment { get; set; }

        /// <summary>
        /// CommentId of the issue to update
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true)]
        public string CommentId { get; set; }

        /// <summary>
        /// New visiblity
        /// </summary>
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = false)]
        public string Visibility { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Visibility is optional and may be null here, while the other three values are
            // validated as non-empty.
            var comment = domainMapper.UpdateIssueComment(IssueKey, CommentId, Comment, Visibility);
            WriteObject(comment);
        }
    }
}
