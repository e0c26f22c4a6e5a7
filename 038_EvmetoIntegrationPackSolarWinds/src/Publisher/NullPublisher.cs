/*
 * A publisher that publishes nothing, for commands whose execution has no output data.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Publisher
{
    public class NullPublisher : IPublisher
    {
        public void Publish(IActivityResponse response)
        {

        }
    }
}
