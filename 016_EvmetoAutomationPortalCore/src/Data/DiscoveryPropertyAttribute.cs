/*
 * Metadata put on model properties to describe them for discovery: an id, a long name, a
 * description and flags for filtering, sorting and get-only exposure.
 */
using System;
using EnsureThat;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class DiscoveryPropertyAttribute : System.Attribute
{
    public DiscoveryPropertyAttribute(string id, string name = null)
    {
        Name = Ensure.String.IsNotNullOrEmpty(id);
        // The check above runs first, so id[0] cannot fail on an empty id. Without a name, the
        // first letter of the id is upper-cased, so "value" becomes "Value".
        LongName = name ?? $"{char.ToUpper(id[0])}{id.Substring(1)}";
    }

    public string Name { get; }

    public string LongName { get; }

    public bool OnlyOnGet { get; set; }

    public string Description { get; set; }

    public string OptionsSource { get; set; } = string.Empty;

    public bool ExcludeEqualityFilters { get; set; }

    public bool ExcludeRelationalFilters { get; set; }

    public string FilterOverride { get; set; } = string.Empty;

    public bool Filterable { get; set; } = true;

    public bool Sortable { get; set; } = true;
}
