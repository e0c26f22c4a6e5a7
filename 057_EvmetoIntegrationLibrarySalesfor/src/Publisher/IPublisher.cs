/*
 * Writes an activity's results into the response passed to Publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher
{
    public interface IPublisher
    {
        void Publish(IActivityResponse response);
    }
}
