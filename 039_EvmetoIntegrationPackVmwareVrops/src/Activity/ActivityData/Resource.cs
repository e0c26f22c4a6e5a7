/*
 * Exposes a VropsResource as activity data. Name, adapter and type are read from its ResourceKey.
 * Three outputs are picked from the key's identifier list by identifier type name: each takes the
 * first identifier whose type name matches exactly and yields null when none matches.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData
{
    [Microsoft.SystemCenter.Orchestrator.Integration.ActivityData]
    public class Resource
    {
        private readonly VropsResource _vropsResource;

        public Resource(VropsResource vropsResource)
        {
            // Null is rejected because every property dereferences the wrapped resource.
            _vropsResource = vropsResource ?? throw new ArgumentNullException(nameof(vropsResource));
        }


        [ActivityOutput(Strings.ResourceId)]
        [ActivityFilter(Strings.ResourceId, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string ResourceId => _vropsResource.ResourceId;


        [ActivityOutput(Strings.ResourceName)]
        [ActivityFilter(Strings.ResourceName, Relations = Relation.Like | Relation.RegEx)]
        public string ResourceName => _vropsResource.ResourceKey.Name;


        [ActivityOutput(Strings.Adapter)]
        public string Adapter => _vropsResource.ResourceKey.AdapterKindKey;


        [ActivityOutput(Strings.ResourceType)]
        [ActivityFilter(Strings.ResourceType, Relations = Relation.Equals | Relation.DoesntEqual)]
        public string ResourceType => _vropsResource.ResourceKey.ResourceKindKey;


        [ActivityOutput(Strings.ResourceMor)]
        public string ResourceMor => _vropsResource.ResourceKey.ResourceIdentifiers
            .FirstOrDefault(rid => rid.IdentifierType.Name == "VMEntityObjectID")?.Value;


        [ActivityOutput(Strings.ResourceInstanceUuid)]
        public string ResourceInstanceUuid => _vropsResource.ResourceKey.ResourceIdentifiers
            .FirstOrDefault(rid => rid.IdentifierType.Name == "VMEntityInstanceUUID")?.Value;


        [ActivityOutput(Strings.VcenterId)]
        public string VcenterId => _vropsResource.ResourceKey.ResourceIdentifiers
            .FirstOrDefault(rid => rid.IdentifierType.Name == "VMEntityVCID")?.Value;


        [ActivityOutput(Strings.Health)]
        public string Health => _vropsResource.ResourceHealth;


        [ActivityOutput(Strings.HealthValue)]
        public double HealthValue => _vropsResource.ResourceHealthValue;
    }
}
