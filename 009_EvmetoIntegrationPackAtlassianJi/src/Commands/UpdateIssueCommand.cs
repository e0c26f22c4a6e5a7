/*
 * Pairs the target issue id with an input collection of the fields to change.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Commands
{
	public class UpdateIssueCommand : IJiraCommand
	{
		public string IssueId { get; set; }
		public IInputCollection Inputs { get; set; }
	}
}
