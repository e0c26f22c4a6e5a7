/*
 * Carries the project, issue, comment text and Viewable By role that AddCommentActivity fills
 * before calling context.Execute.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class AddCommentCommand : IJiraCommand
	{
		public string Project { get; set; }
		public string IssueId { get; set; }
		public string Comment { get; set; }
		public string ViewableBy { get; set; }
	}
}
