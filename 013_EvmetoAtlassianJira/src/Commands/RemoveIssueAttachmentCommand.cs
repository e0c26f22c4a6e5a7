/*
 * Cmdlet that deletes attachments by id through the DomainMapper built by JiraCommandBase and
 * writes nothing to the pipeline.
 */
using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Removes the selected issue attachment
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "JiraIssueAttachment")]
    public class RemoveIssueAttachmentCommand : JiraCommandBase
    {
        /// <summary>
        /// AttachmentId to be removed
        /// </summary>
        [Alias("Id")]
        [ActivityInput]
        [ValidateNotNullOrEmpty]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public string[] AttachmentId { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // The whole AttachmentId array goes to the mapper in one call; ids piped in one by one
            // each run ProcessRecord and so each make their own call.
            domainMapper.DeleteIssueAttachment(AttachmentId);
        }
    }
}
