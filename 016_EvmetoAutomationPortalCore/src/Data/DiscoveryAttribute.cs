using System;
using EnsureThat;

namespace Evmeto.AutomationPortal.Core.Data;

/// <summary>
/// Discovery attribute to specify the ID and Name of the model types in the REST API.
/// </summary>
public sealed class DiscoveryAttribute : System.Attribute
{
    /// <summary>
    /// The type name must be non-empty; a null display name falls back to the type name.
    /// </summary>
    public DiscoveryAttribute(string typeName, string displayName = null)
    {
        TypeName = Ensure.String.IsNotNullOrEmpty(typeName);
        DisplayName = displayName ?? typeName;
    }

    /// <summary>
    /// The type name to use to identify the type. This attribute is required.
    /// </summary>
    public string TypeName { get; }

    /// <summary>
    /// The friendly display name which will be used to identify to the user.
    /// This defaults to the value of <see cref="TypeName"/> if it isn't specified.
    /// </summary>
    public string DisplayName { get; }
}
