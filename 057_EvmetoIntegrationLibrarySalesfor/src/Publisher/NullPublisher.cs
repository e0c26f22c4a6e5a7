/*
 * An IPublisher whose Publish ignores the response and publishes nothing.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher
{
    public class NullPublisher : IPublisher
    {
        public void Publish(IActivityResponse response)
        {
            
        }
    }
}
