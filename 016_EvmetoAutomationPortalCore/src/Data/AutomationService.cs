/*
 * A service resource with an active flag and an owner, built from JSON through the id/name
 * constructor. The owner is discovered as CreatedBy and is not filterable.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.Service", "Service")]
public sealed class AutomationService : NamedResource
{
    [JsonConstructor]
    public AutomationService(int id, string name)
        : base(name)
    {
        Id = id;
    }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Service ID", ExcludeRelationalFilters = true)]
    public override int Id { get; }

    [JsonProperty("active")]
    [DiscoveryProperty("Active")]
    public bool Active { get; set; }

    [JsonProperty("owner")]
    [DiscoveryProperty("CreatedBy", "Created By", Filterable = false)]
    public string Owner { get; set; }
}
