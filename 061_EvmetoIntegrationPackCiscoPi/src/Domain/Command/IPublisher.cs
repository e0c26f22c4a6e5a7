/*
 * Receives an activity response to publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Cisco.Pi.Domain.Command
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
