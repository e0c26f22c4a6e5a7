/*
 * Describes one available issue transition as activity data.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
	[ActivityData]
	public class Transition
	{
		/// <summary>
		/// This id and name correspond to the TransitionId and TransitionName fields on
		/// TransitionIssueCommand.
		/// </summary>
		[ActivityOutput("Transition Id"), ActivityFilter("Transition Id")]
		public string Id { get; set; }
		[ActivityOutput("Transition Name"), ActivityFilter("Transition Name")]
		public string Name { get; set; }

		/// <summary>
		/// All fields of a transition are carried as a single string.
		/// </summary>
		[ActivityOutput("Transition Fields"), ActivityFilter("Transition Fields")]
		public string Fields { get; set; }
	}
}
