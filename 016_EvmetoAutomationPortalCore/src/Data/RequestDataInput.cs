using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

/// <summary>
/// One field value sent with a new request.
/// </summary>
public sealed class RequestDataInput
{
    [JsonProperty("id")]
    public int FieldId { get; set; }

    [JsonProperty("value")]
    public object Value { get; set; }

    [JsonProperty("timezoneOffset", NullValueHandling = NullValueHandling.Ignore)]
    public string TimezoneOffset { get; set; }
}
