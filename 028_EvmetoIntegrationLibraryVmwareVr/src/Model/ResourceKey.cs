/*
 * Identifies a resource by name, adapter kind, resource kind and a list of identifier entries;
 * VropsResource holds one under the resourceKey JSON key.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class ResourceKey
{
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("adapterKindKey")]
    public string AdapterKindKey { get; set; }

    [JsonPropertyName("resourceKindKey")]
    public string ResourceKindKey { get; set; }

    [JsonPropertyName("resourceIdentifiers")]
    public List<ResourceIdentifier> ResourceIdentifiers { get; set; }
}
