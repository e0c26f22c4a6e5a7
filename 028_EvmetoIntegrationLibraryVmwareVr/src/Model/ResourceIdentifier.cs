using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

/// <summary>
/// One identifier of a resource: its type and its value.
/// </summary>
public class ResourceIdentifier
{
    [JsonPropertyName("identifierType")]
    public ResourceIdentifierType IdentifierType { get; set; }

    [JsonPropertyName("value")]
    public string Value { get; set; }
}

/// <summary>
/// The type of a resource identifier, such as "VMEntityObjectID".
/// </summary>
public class ResourceIdentifierType
{
    [JsonPropertyName("name")]
    public string Name { get; set; }
}
