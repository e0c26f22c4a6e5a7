using System.Management.Automation;

namespace Evmeto.Atlassian.Jira.Commands
{
    /// <summary>
    /// Represents the command that deletes the specified attachments.
    /// </summary>
    [Cmdlet(VerbsCommon.Remove, "JiraIssueAttachment")]
    [OutputType(typeof(long))]
    public class RemoveAttachmentCommand : JiraCommandBase
    {

        /// <summary>
        /// The attachment ID.
        /// </summary>
        [Parameter(Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        public long[] AttachmentId { get; set; }

        /// <summary>
        /// Implements record-by-record processing functionality for a cmdlet.
        /// </summary>
        protected override void ProcessRecord()
        {
            ValidateLicense();

            // The attachments are deleted one at a time; if one delete fails, the ones before it
            // stay deleted and the ones after it are not attempted.
            foreach (var attachmentId in AttachmentId)
            {
                JiraClient.DeleteAttachment(attachmentId.ToString());
                // Each ID is written only after its delete call returns, so the output lists only
                // the attachments that were removed.
                WriteObject(attachmentId);
            }
        }
    }
}
