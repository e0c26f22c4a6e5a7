using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

/// <summary>
/// One subtype of an alert type, as returned by the server.
/// </summary>
public class VropsAlertSubtype
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }
}
