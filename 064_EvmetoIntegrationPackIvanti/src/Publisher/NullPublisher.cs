/*
 * Publisher that leaves the activity response untouched, for commands with no published data.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class NullPublisher : IPublisher
    {
        public void Publish(IActivityResponse response)
        {
            // Do nothing.
        }
    }
}
