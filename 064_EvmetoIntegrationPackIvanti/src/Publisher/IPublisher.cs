/*
 * Writes a result onto the Orchestrator activity response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
