/*
 * Models a site deserialized from JSON: its id and name, the client it belongs to, and an inactive
 * flag. Each extra property carries the SmartOutput marker, and only the client name is flagged
 * orderable.
 */
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
  [System.Serializable]
  public sealed class Site : NamedResource
  {
    [JsonConstructor]
    public Site(int id, string name) : base(id, name)
    {

    }

    [JsonPropertyName("client_id")]
    [SmartOutput]
    public double ClientId { get; set; }

    [JsonPropertyName("client_name")]
    [SmartOutput(IsOrderable = true)]
    public string? ClientName { get; set; }

    [JsonPropertyName("clientsite_name")]
    [SmartOutput]
    public string? ClientSiteName { get; set; }

    /// <summary>
    /// Defaults to false when the JSON has no "inactive" field.
    /// </summary>
    [JsonPropertyName("inactive")]
    [SmartOutput]
    public bool IsInactive { get; set; }
  }
}
