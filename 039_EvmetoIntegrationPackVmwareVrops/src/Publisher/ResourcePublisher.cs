/*
 * Wraps each raw resource in a Resource record, publishes them, then publishes "Resource Count".
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Publisher
{
    internal class ResourcePublisher : RecordPublisher<VropsResource>, IPublisher
    {
        public ResourcePublisher(IList<VropsResource> resources)
            : base(resources)
        {
            
        }

        public override void Publish(IActivityResponse response)
        {
            // An empty list still publishes a count of 0.
            var resourceData = Records.Select(resource => new Resource(resource)).ToList();
            response.PublishRange(resourceData);
            response.Publish("Resource Count", resourceData.Count);
        }
    }
}
