/*
 * Cmdlet that fetches the attachments of one issue through the DomainMapper built by
 * JiraCommandBase, which validates the license first.
 */
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Gets the attachment of the specified issue
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "JiraIssueAttachment")]
    [OutputType(typeof(PSObject))]
    public class GetAttachmentCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKeys to get attachments for.
        /// </summary>
        [ActivityInput]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNullOrEmpty]
        public string IssueKey { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            var attachments = domainMapper.GetIssueAttachments(IssueKey);
            // Passing true enumerates the result, so each attachment reaches the pipeline as its
            // own object instead of one array.
            WriteObject(attachments, true);
        }
    }
}
