/*
 * DeleteSubTasks defaults to false when not set, as a bool does.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class DeleteIssueCommand : IJiraCommand
	{
		public string IssueId { get; set; }
		public bool DeleteSubTasks { get; set; }
	}
}
