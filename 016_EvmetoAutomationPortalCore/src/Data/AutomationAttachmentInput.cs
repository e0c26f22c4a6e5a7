/*
 * Body for a new attachment: file name, content type and content as a string, under the same JSON
 * keys that AutomationAttachment reads.
 */
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class AutomationAttachmentInput
{
    [JsonProperty("name")]
    public string FileName { get; set; }

    [JsonProperty("contentType")]
    public string ContentType { get; set; }

    [JsonProperty("content")]
    public string Content { get; set; }
}
