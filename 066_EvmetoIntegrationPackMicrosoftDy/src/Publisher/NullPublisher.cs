/*
 * Implements IPublisher with an empty Publish, so nothing reaches the response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher
{
    public class NullPublisher:IPublisher
    {
        public void Publish(IActivityResponse response)
        {
        }
    }
}
