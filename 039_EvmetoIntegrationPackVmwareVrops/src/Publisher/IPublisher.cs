/*
 * Contract for a sink that receives an activity response to publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
namespace Evmeto.IntegrationPack.Vmware.Vrops.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
