/*
 * Publisher that writes nothing, for commands with no output data.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Publisher
{
    public class NullPublisher : IPublisher
    {
        public void Publish(IActivityResponse response)
        {
            // This is a NO-OP
        }
    }
}
