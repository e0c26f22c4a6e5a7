/*
 * Writes results onto an Orchestrator activity response through Publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
