using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    /// <summary>
    /// What a handler returns: it writes the run's outputs to the response.
    /// </summary>
    public interface IActivityPublisher
    {
        void Publish(IActivityResponse response);
    }
}
