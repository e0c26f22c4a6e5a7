/*
 * Base for resources with a required name, an optional description and an updated time. These sit
 * on top of ResourceBase's id, created time and deleted flag.
 */
using System;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Internal;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public abstract class NamedResource : ResourceBase
{
    private DateTimeOffset? _updated;

    [JsonProperty("description")]
    [DiscoveryProperty("Description", ExcludeEqualityFilters = true)]
    public string Description { get; set; } = string.Empty;

    [JsonConstructor]
    protected NamedResource(string name)
    {
        // EnsureThat throws when the JSON name is null or empty, so deserializing such an item
        // fails.
        Name = Ensure.String.IsNotNullOrEmpty(name);
    }

    [JsonProperty("name")]
    [DiscoveryProperty("Name")]
    public string Name { get; }

    [JsonProperty("updated")]
    [DiscoveryProperty("Updated")]
    public DateTimeOffset? Updated
    {
        get => _updated;
        set => _updated = value?.TrimMilliseconds();
    }
}
