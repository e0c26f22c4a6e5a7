using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

/// <summary>
/// A note on an alert, as returned by the server.
/// </summary>
public class VropsAlertNote
{
    [JsonPropertyName("id")]
    public string AlertNoteId { get; set; }
}
