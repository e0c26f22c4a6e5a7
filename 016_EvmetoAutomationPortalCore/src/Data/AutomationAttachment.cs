/*
 * Models a file attachment on a request as read from the REST API, with JSON names for Newtonsoft
 * and DiscoveryProperty metadata for discovery. The id arrives only through the constructor,
 * because the Id override has no setter.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.Attachment", "Attachment")]
public sealed class AutomationAttachment : ResourceBase
{
    [JsonConstructor]
    public AutomationAttachment(int id)
    {
        Id = id;
    }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Attachment ID")]
    public override int Id { get; }

    [JsonProperty("name")]
    [DiscoveryProperty("Name")]
    public string FileName { get; set; }

    [JsonProperty("fieldId")]
    [DiscoveryProperty("FieldId", "Field ID")]
    public int FieldId { get; set; }

    [JsonProperty("contentType")]
    [DiscoveryProperty("ContentType", "Content Type")]
    public string ContentType { get; set; }

    [JsonProperty("requestId")]
    [DiscoveryProperty("RequestId", "Request ID", Filterable = false)]
    public int RequestId { get; set; }

    [JsonProperty("content")]
    [DiscoveryProperty("Content", OnlyOnGet = true, Sortable = false, Filterable = false, Description = "The content of the file attachment")]
    public string Content { get; set; }
}
