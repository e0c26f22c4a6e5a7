/*
 * Holds a transition by both id and name, with an optional comment and an input collection for any
 * extra fields.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class TransitionIssueCommand : IJiraCommand
	{
		public string IssueId { get; set; }
		public string TransitionComment { get; set; }
		public string TransitionId { get; set; }
		public string TransitionName { get; set; }
		public IInputCollection Inputs { get; set; }
	}
}
