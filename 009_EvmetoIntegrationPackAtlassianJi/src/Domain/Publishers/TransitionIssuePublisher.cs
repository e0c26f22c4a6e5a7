/*
 * Publishes the id and name of a transition applied to an issue, plus the issue id, as three
 * single-value outputs. The values are fixed at construction and published unchanged.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class TransitionIssuePublisher : IActivityPublisher
    {
        private readonly string _transitionId;
        private readonly string _transitionName;
        private readonly string _issueId;

        public TransitionIssuePublisher(string transitionId, string transitionName, string issueId)
        {
            _transitionId = transitionId;
            _transitionName = transitionName;
            _issueId = issueId;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish("Transition Id", _transitionId);
            response.Publish("Transition Name", _transitionName);
            response.Publish("Issue Id", _issueId);
        }
    }
}
