/*
 * Resource entry deserialized from JSON: its ResourceKey, a health label and a numeric health
 * value, and the resource identifier read from the identifier key.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class VropsResource
{
    [JsonPropertyName("resourceKey")]
    public ResourceKey ResourceKey { get; set; }

    [JsonPropertyName("resourceHealth")]
    public string ResourceHealth { get; set; }

    [JsonPropertyName("resourceHealthValue")]
    public double ResourceHealthValue { get; set; }

    [JsonPropertyName("identifier")]
    public string ResourceId { get; set; }
}
