/*
 * Contract for writing results into an Orchestrator activity response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
