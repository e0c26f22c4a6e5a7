/*
 * Implemented by anything that writes its data into an Orchestrator activity response.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
