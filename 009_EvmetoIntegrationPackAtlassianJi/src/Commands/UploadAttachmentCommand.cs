/*
 * Attachments is one string beside the issue id, not a list.
 */
namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class UploadAttachmentCommand : IJiraCommand
	{
		public string IssueId { get; set; }
		public string Attachments { get; set; }
	}
}
