/*
 * One submitted field value of a request as returned by the API. StringEnumConverter reads and
 * writes the field type as its enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.AutomationPortal.Core.Data;

/// <summary>
/// Represents a request data item that was returned from the REST API.
/// </summary>
[DiscoveryProperty("Evmeto.AutomationPortal.RequestData")]
public class RequestDataOutput
{
    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("name")]
    [DiscoveryProperty("Name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    [JsonConverter(typeof(StringEnumConverter))]
    [DiscoveryProperty("Type Name")]
    public FieldType FieldType { get; set; }

    [JsonProperty("timezoneOffset")]
    [DiscoveryProperty("Timezone Offset")]
    public string TimezoneOffset { get; set; }

    /// <summary>
    /// Value is typed object, so its runtime type depends on how Newtonsoft reads the JSON token;
    /// ToString prints whatever that object renders as.
    /// </summary>
    [JsonProperty("value")]
    [DiscoveryProperty("Value")]
    public object Value { get; set; }

    public override string ToString()
    {
        return $"Name: {Name}, Value: {Value}";
    }
}
