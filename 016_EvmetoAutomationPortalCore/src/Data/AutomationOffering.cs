/*
 * An offering within a service and folder as returned by the REST API. It carries approval and
 * external-id requirements, savings figures and, on single-item reads, its input fields.
 * Newtonsoft passes id and name to the constructor and fills the rest through setters.
 * HasSecureFields reads Fields to find secure text box fields.
 */
using System.Collections.Generic;
using Evmeto.AutomationPortal.Core.Internal;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.Offering", "Offering")]
public sealed class AutomationOffering : NamedResource
{
    private List<AutomationField> _fields;

    [JsonConstructor]
    public AutomationOffering(int id, string name)
        : base(name)
    {
        Id = id;
    }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Offering ID", ExcludeRelationalFilters = true)]
    public override int Id { get; }

    [JsonProperty("active")]
    [DiscoveryProperty("Active")]
    public bool Active { get; set; }

    /// <summary>
    /// CostSaved, FolderId and TimeSaved are nullable, so an absent or null JSON value stays null
    /// instead of becoming zero.
    /// </summary>
    [JsonProperty("costSaved")]
    [DiscoveryProperty("CostSaved", "Cost Saved")]
    public double? CostSaved { get; set; }

    [JsonProperty("folderId")]
    [DiscoveryProperty("FolderId", "Folder ID", ExcludeRelationalFilters = true)]
    public int? FolderId { get; set; }

    [JsonProperty("mobileActive")]
    [DiscoveryProperty("MobileActive", "Mobile Active", Sortable = false)]
    public bool MobileActive { get; set; }

    /// <summary>
    /// Serialized under the key owner, but discovered under the id CreatedBy.
    /// </summary>
    [JsonProperty("owner")]
    [DiscoveryProperty("CreatedBy", "Created By")]
    public string Owner { get; set; }

    [JsonProperty("requiresApproval")]
    [DiscoveryProperty("RequiresApproval", "Requires Approval", Filterable = false)]
    public bool RequiresApproval { get; set; }

    [JsonProperty("requiresExternalId")]
    [DiscoveryProperty("RequiresExternalId", "Requires External ID", ExcludeRelationalFilters = true)]
    public bool RequiresExternalId { get; set; }

    [JsonProperty("serviceId")]
    [DiscoveryProperty("ServiceId", "Service ID")]
    public int ServiceId { get; set; }

    /// <summary>
    /// FilterOverride carries "service.name" for this property in place of its own id.
    /// </summary>
    [JsonProperty("serviceName")]
    [DiscoveryProperty("ServiceName", "Service Name", FilterOverride = "service.name")]
    public string ServiceName { get; set; }

    [JsonProperty("tag")]
    [DiscoveryProperty("Tag")]
    public string Tag { get; set; }

    [JsonProperty("timeSaved")]
    [DiscoveryProperty("TimeSaved", "Time Saved (minutes)")]
    public int? TimeSaved { get; set; }

    [JsonProperty("fields")]
    [DiscoveryProperty("Fields", OnlyOnGet = true, Sortable = false, Filterable = false)]
    public List<AutomationField> Fields
    {
        // Creates an empty list on first read, so Fields is never null, even when the JSON has no
        // fields entry or a null one.
        get => _fields ??= new List<AutomationField>();
        set => _fields = value;
    }
}
