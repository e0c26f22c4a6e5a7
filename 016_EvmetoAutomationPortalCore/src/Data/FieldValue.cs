/*
 * One selectable value of an AutomationField, with an id set by the constructor and the value
 * text. Its discovery id is a lowercase "value" with the long name "Value".
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.FieldValue", "Value")]
public sealed class FieldValue : ResourceBase
{
    [JsonConstructor]
    public FieldValue(int id)
    {
        Id = id;
    }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Value ID")]
    public override int Id { get; }

    [JsonProperty("value")]
    [DiscoveryProperty("value", "Value")]
    public string Value { get; set; }
}
