/*
 * Names an issue and the watcher value to remove from it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class DeleteWatcherCommand : IJiraCommand
	{
		public string IssueId { get; set; }
		public string Watcher { get; set; }
	}
}
