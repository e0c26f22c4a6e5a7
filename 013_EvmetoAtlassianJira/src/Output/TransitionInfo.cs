/*
 * Pairs an issue key with a transition's numeric id and name; long.Parse throws when the id text
 * is not a number.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;

namespace Evmeto.Atlassian.Jira.Output
{
	public sealed class TransitionInfo

	{
		public string IssueKey { get; set; }
		public long TransitionId { get; set; }
		public string TransitionName { get; set; }

		public TransitionInfo(string issueKey, Transition transition)
		{
			IssueKey = issueKey;

			TransitionId = long.Parse(transition.Id);
			TransitionName = transition.Name;
		}
	}
}
