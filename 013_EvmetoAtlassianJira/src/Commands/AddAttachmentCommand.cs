using System.Management.Automation;
using Evmeto.Atlassian.Jira.Discovery;
using Evmeto.Atlassian.Jira.Internal;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Adds the supplied attachment to the issue. Specify the issue key to attach to and the content, in bytes, of the file to attach.
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "JiraIssueAttachment")]
    [OutputType(typeof(PSObject))]
    public class AddAttachmentCommand : JiraCommandBase
    {
        /// <summary>
        /// IssueKey to add an attachment to
        /// </summary>
        [ValidateNotNull]
        [ActivityInput("IssueKey")]
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public string IssueKey { get; set; }

        /// <summary>
        /// FileName of the new file to attach
        /// </summary>
        [ValidateNotNullOrEmpty]
        [ActivityInput]
        [Parameter(Mandatory = true)]
        public string FileName { get; set; }

        /// <summary>
        /// Content of the new file to attach, in bytes
        /// </summary>
        [ValidateNotNull]
        [ActivityInput("Content")]
        [Parameter(Mandatory = true)]
        public byte[] Content { get; set; }

        /// <inheritdoc />
        private protected override void DoProcessRecord(DomainMapper domainMapper)
        {
            // Runs once per pipeline record, so each piped IssueKey gets its own upload of the
            // same FileName and Content. The added attachment is written as a single object, not
            // enumerated.
            var added = domainMapper.AddIssueAttachment(IssueKey, FileName, Content);
            WriteObject(added);
        }
    }
}
