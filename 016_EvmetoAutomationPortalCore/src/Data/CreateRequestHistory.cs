/*
 * Body for adding a history entry: the request id and the action text.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class CreateRequestHistory
{
    [JsonProperty("requestId")]
    public int RequestId { get; set; }

    [JsonProperty("action")]
    public string Action { get; set; }
}
