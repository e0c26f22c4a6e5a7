/*
 * Describes one watcher of an issue as activity data, with each property both an output and a
 * filter.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
	[ActivityData]
	public class IssueWatcher
	{
		[ActivityOutput("Watcher Name"), ActivityFilter("Watcher Name")]
		public string WatcherName { get; set; }
		/// <summary>
		/// Name, account id and key are separate outputs, so either identifier can be used.
		/// </summary>
		[ActivityOutput("Watcher Account Id"), ActivityFilter("Watcher Account Id")]
		public string WatcherAccountId { get; set; }
		[ActivityOutput("Watcher Key"), ActivityFilter("Watcher Key")]
		public string WatcherKey { get; set; }
		[ActivityOutput("Watcher Display Name"), ActivityFilter("Watcher Display Name")]
		public string WatcherDisplayName { get; set; }
		/// <summary>
		/// Defaults to false when not set.
		/// </summary>
		[ActivityOutput("Watcher Active"), ActivityFilter("Watcher Active")]
		public bool WatcherActive { get; set; }
	}
}
