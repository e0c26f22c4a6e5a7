using EnsureThat;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

/// <summary>
/// Maps alert types and subtypes between names and numeric IDs using a list fetched beforehand. The
/// list is kept by reference, not copied.
/// </summary>
public class AlertTypeMapper
{
    private readonly IList<VropsAlertType> _alertTypes;

    public AlertTypeMapper(IList<VropsAlertType> alertTypes)
    {
        EnsureArg.IsNotNull(alertTypes, nameof(alertTypes));

        _alertTypes = alertTypes;
    }

    /// <summary>
    /// Gets the type of the alert.
    /// </summary>
    /// <param name="alert">The alert.</param>
    public VropsAlertType? GetType(VropsAlert alert)
    {
        EnsureArg.IsNotNull(alert, nameof(alert));

        // VropsAlert.Type holds the numeric ID as text, so the comparison is made against
        // Id.ToString().
        return _alertTypes.FirstOrDefault(t => t.Id.ToString() == alert.Type);
    }

    /// <summary>
    /// Gets the type of the alert.
    /// </summary>
    /// <param name="name">The name.</param>
    public VropsAlertType? GetType(string name)
    {
        EnsureArg.IsNotNullOrEmpty(name, nameof(name));

        // Matches the full name, or the name without its " Alerts" suffix, ignoring case, or the
        // ID written as text. The first match in list order wins.
        return _alertTypes.FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                                               t.AlternateName.Equals(name, StringComparison.OrdinalIgnoreCase) ||
                                               t.Id.ToString() == name);
    }

    /// <summary>
    /// Gets the name of the type.
    /// </summary>
    /// <param name="alert">The alert.</param>
    public string? GetTypeName(VropsAlert alert)
    {
        // Returns the short form. For example, "Application Alerts" gives "Application".
        return GetType(alert)?.AlternateName;
    }

    /// <summary>
    /// Gets the type identifier.
    /// </summary>
    /// <param name="name">The name.</param>
    public int GetTypeId(string name)
    {
        // Falls back to a plain numeric parse, so a number not in the list is still accepted as an
        // ID.
        int? type = GetType(name)?.Id;

        if (type is not null)
        {
            return type.Value;
        }

        if (int.TryParse(name, out int typeId))
        {
            return typeId;
        }

        throw new VropsServiceException($"Could not find alert type '{name}'. You must specify a valid type name, or a type ID in numeric format.");
    }

    /// <summary>
    /// Gets the subtype.
    /// </summary>
    /// <param name="alert">The alert.</param>
    public VropsAlertSubtype? GetSubtype(VropsAlert alert)
    {
        EnsureArg.IsNotNull(alert, nameof(alert));

        VropsAlertType? alertType = GetType(alert);
        if (alertType is null)
        {
            return null;
        }

        // Null when the type is unknown, when it has no subtype list, or when no subtype ID
        // matches.
        return alertType.SubTypes?.FirstOrDefault(st => st.Id.ToString() == alert.Subtype);
    }

    /// <summary>
    /// Gets the subtype.
    /// </summary>
    /// <param name="typeName">Name of the type.</param>
    /// <param name="subtypeName">Name of the subtype.</param>
    public VropsAlertSubtype? GetSubtype(string typeName, string subtypeName)
    {
        EnsureArg.IsNotNullOrEmpty(typeName, nameof(typeName));
        EnsureArg.IsNotNullOrEmpty(subtypeName, nameof(subtypeName));

        VropsAlertType? alertType = GetType(typeName);
        if (alertType is null)
        {
            return null;
        }

        return alertType.SubTypes?.FirstOrDefault(st => st.Name.Equals(subtypeName, StringComparison.OrdinalIgnoreCase) ||
                                                        st.Id.ToString() == subtypeName);
    }

    /// <summary>
    /// Gets the name of the subtype.
    /// </summary>
    /// <param name="alert">The alert.</param>
    public string? GetSubtypeName(VropsAlert alert)
    {
        return GetSubtype(alert)?.Name;
    }

    /// <summary>
    /// Gets the subtype ID.
    /// </summary>
    /// <param name="typeName">Name of the type.</param>
    /// <param name="subtypeName">Name of the subtype.</param>
    public int GetSubtypeId(string typeName, string subtypeName)
    {
        // Any numeric subtypeName is accepted even if the type is not found.
        int? subtype = GetSubtype(typeName, subtypeName)?.Id;

        if (subtype is not null)
        {
            return subtype.Value;
        }

        if (int.TryParse(subtypeName, out int typeId))
        {
            return typeId;
        }

        throw new VropsServiceException($"Could not find alert subtype '{subtypeName}' for type '{typeName}'. You must specify a valid subtype for the specified type, or a subtype ID in numeric format.");
    }
}
