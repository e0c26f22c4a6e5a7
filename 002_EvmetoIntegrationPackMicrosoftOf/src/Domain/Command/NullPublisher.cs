/*
 * Do-nothing IPublisher for SharePoint commands that have no output to publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public class NullPublisher : IPublisher
    {
        public void Publish(IActivityResponse response)
        {
        }
    }
}
