/*
 * A folder inside a service, read from the API. The id and name come through the constructor, and
 * NamedResource requires a non-empty name. Id and ServiceId are marked to exclude relational
 * filters.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.ServiceFolder", "Folder")]
public class AutomationFolder : NamedResource
{
    [JsonConstructor]
    public AutomationFolder(int id, string name)
        : base(name)
    {
        Id = id;
    }

    [JsonProperty("active")]
    [DiscoveryProperty("Active")]
    public bool Active { get; set; }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Folder ID", ExcludeRelationalFilters = true)]
    public override int Id { get; }

    [JsonProperty("serviceId")]
    [DiscoveryProperty("ServiceId", "Service ID", ExcludeRelationalFilters = true)]
    public int ServiceId { get; set; }

    [JsonProperty("serviceName")]
    [DiscoveryProperty("ServiceName", "Service Name")]
    public string ServiceName { get; set; }
}
