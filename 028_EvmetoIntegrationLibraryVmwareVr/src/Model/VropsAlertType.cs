using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

/// <summary>
/// An alert type with its subtypes, as returned by the server.
/// </summary>
public class VropsAlertType
{
    private const string AlertsSuffix = " Alerts";

    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    /// <summary>
    /// Gets the name of the alert type minus 'Alerts' at the end.
    /// </summary>
    /// <value>
    /// The name of the alternate.
    /// </value>
    [JsonIgnore]
    public string AlternateName
    {
        get
        {
            // Returns Name unchanged when it is only the suffix or lacks it, so the result is
            // never empty. The comparison is culture-sensitive and case-sensitive.
            if (Name.Length <= AlertsSuffix.Length || !Name.EndsWith(AlertsSuffix))
            {
                return Name;
            }

            return Name[..^AlertsSuffix.Length];
        }
    }

    [JsonPropertyName("subTypes")]
    public IList<VropsAlertSubtype> SubTypes { get; set; }
}
