/*
 * Describes one input field of an offering as returned by the API: its type, validation pattern
 * and flags, default and current value, display order and list of choice values. Newtonsoft builds
 * it through the id/name constructor, where NamedResource rejects a null or empty name, and then
 * fills the settable properties. AutomationOffering holds a list of these, and HasSecureFields
 * scans their FieldType.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class AutomationField : NamedResource
{
    private List<FieldValue> _values;

    [JsonConstructor]
    public AutomationField(int id, string name)
        : base(name)
    {
        Id = id;
    }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Field ID")]
    public override int Id { get; }

    [JsonProperty("confirmPassword")]
    [DiscoveryProperty("ConfirmPassword", "Confirm Password")]
    public bool ConfirmPassword { get; set; }

    [JsonProperty("defaultValue")]
    [DiscoveryProperty("DefaultValue", "Default Value")]
    public string DefaultValue { get; set; }

    [JsonProperty("type")]
    [DiscoveryProperty("Type")]
    public FieldType FieldType { get; set; }

    [JsonProperty("helpText")]
    [DiscoveryProperty("HelpText", "Help Text")]
    public string HelpText { get; set; }

    [JsonProperty("masked")]
    [DiscoveryProperty("Masked")]
    public bool Masked { get; set; }

    [JsonProperty("readOnly")]
    [DiscoveryProperty("Readonly")]
    public bool Readonly { get; set; }

    [JsonProperty("required")]
    [DiscoveryProperty("Required")]
    public bool IsRequired { get; set; }

    [JsonProperty("offeringId")]
    [DiscoveryProperty("OfferingId", "Offering ID")]
    public int OfferingId { get; set; }

    [JsonProperty("order")]
    [DiscoveryProperty("Order")]
    public int Order { get; set; }

    [JsonProperty("regEx")]
    [DiscoveryProperty("RegEx")]
    public string RegEx { get; set; }

    [JsonProperty("regExFlags")]
    [DiscoveryProperty("RegExFlags", "RegEx Flags")]
    public string RegexFlags { get; set; }

    [JsonProperty("typeName")]
    [DiscoveryProperty("TypeName", "Type Name")]
    public string TypeName { get; set; }

    [JsonProperty("value")]
    [DiscoveryProperty("Value")]
    public string Value { get; set; }

    /// <summary>
    /// Values is marked as neither filterable nor sortable.
    /// </summary>
    [JsonProperty("values")]
    [DiscoveryProperty("Values", Filterable = false, Sortable = false)]
    public List<FieldValue> Values
    {
        // Creates an empty list on first read, so callers never get null; assigning null resets
        // the field, and the next read creates a fresh list.
        get => _values ??= new List<FieldValue>();
        set => _values = value;
    }

    public override string ToString()
    {
        // For Id 5, Name "Host" and a null TypeName, this gives "ID: 5, Name: Host, Type: ".
        return $"ID: {Id}, Name: {Name}, Type: {TypeName}";
    }
}
