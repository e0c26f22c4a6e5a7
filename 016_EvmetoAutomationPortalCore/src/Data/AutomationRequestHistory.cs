/*
 * One entry in a request's history as read from the API: the action text, its numeric type, the
 * request it belongs to, the request state as plain text and the user who made it. Id arrives
 * through the constructor, and the user is discovered as CreatedBy.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.RequestHistory", "Request History")]
public class AutomationRequestHistory : ResourceBase
{
    [JsonConstructor]
    public AutomationRequestHistory(int id)
    {
        Id = id;
    }

    [JsonProperty("action")]
    [DiscoveryProperty("Action", ExcludeEqualityFilters = true)]
    public string Action { get; set; }

    [JsonProperty("actionType")]
    [DiscoveryProperty("ActionType", "Action Type", Filterable = false)]
    public int ActionType { get; set; }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "History ID", ExcludeRelationalFilters = true)]
    public override int Id { get; }

    [JsonProperty("requestId")]
    [DiscoveryProperty("RequestId", "Request ID", Filterable = false)]
    public int RequestId { get; set; }

    [JsonProperty("requestState")]
    [DiscoveryProperty("RequestState", "Request State", Filterable = false)]
    public string RequestState { get; set; }

    [JsonProperty("user")]
    [DiscoveryProperty("CreatedBy", "Created By")]
    public string User { get; set; }
}
