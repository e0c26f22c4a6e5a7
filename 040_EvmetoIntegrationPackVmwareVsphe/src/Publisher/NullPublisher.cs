/*
 * Publishes nothing: Publish returns without touching the response. It is used where an activity
 * has no output.
 */
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class NullPublisher : IPublisher
    {
        public void Publish(IActivityResponse response)
        {
        }
    }
}
