/*
 * The Publish method has an empty body, so using this publisher sets no activity outputs.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers
{
    public class NullPublisher : IActivityPublisher
    {
        public void Publish(IActivityResponse response)
        {
        }
    }
}
