/*
 * Needs both the issue id and the comment id to name a comment.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class DeleteCommentCommand : IJiraCommand
	{
		public string IssueId { get; set; }
		public string CommentId { get; set; }
	}
}
