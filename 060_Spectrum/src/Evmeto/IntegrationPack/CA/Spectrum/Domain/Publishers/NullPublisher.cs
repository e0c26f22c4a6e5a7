/*
 * Publishes nothing; handlers return it when a command has no output data.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers
{
    public class NullPublisher : IActivityPublisher
    {
        public void Publish(IActivityResponse response)
        {
            return;
        }
    }
}
