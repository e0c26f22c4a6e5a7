/*
 * Declares one operation that writes results into an Orchestrator activity response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
