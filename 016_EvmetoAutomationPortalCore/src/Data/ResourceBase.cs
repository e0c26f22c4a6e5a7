/*
 * Root of the resource models, supplying a deleted flag, a created timestamp and a virtual
 * read-only Id. That Id is zero here, and concrete resources such as AutomationRequest override it
 * with a value set in their constructor.
 */
using System;
using Evmeto.AutomationPortal.Core.Internal;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public abstract class ResourceBase
{
    private DateTimeOffset? _created;

    [JsonConstructor]
    protected ResourceBase()
    {
    }

    [JsonProperty("deleted")]
    [DiscoveryProperty("Deleted", Filterable = false, Sortable = false)]
    public bool Deleted { get; set; }

    [JsonProperty("created")]
    [DiscoveryProperty("Created")]
    public DateTimeOffset? Created
    {
        get => _created;
        set => _created = value?.TrimMilliseconds();
    }

    public virtual int Id { get; }
}
