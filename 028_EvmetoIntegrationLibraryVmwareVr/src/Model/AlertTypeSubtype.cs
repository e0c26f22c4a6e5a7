/*
 * Pairs one alert type number with an optional list of subtype numbers; a null list is omitted.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class AlertTypeSubtype
{
    [JsonPropertyName("subtype")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<int>? Subtype { get; set; }

    [JsonPropertyName("type")]
    public int Type { get; set; }
}
