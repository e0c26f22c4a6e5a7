using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// The schema of a field: its type, the type of its items for arrays, and for custom fields the
    /// custom type and id.
    /// </summary>
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class FieldSchema
    {
        [JsonProperty("type")]
        public string FieldType { get; set; }

        [JsonProperty("items")]
        public string ItemType { get; set; }

        [JsonProperty("system")]
        public string System { get; set; }

        [JsonProperty("custom")]
        public string Custom { get; set; }

        [JsonProperty("customId")]
        public long? CustomId { get; set; }

        public override string ToString() => $"{CustomId} ({FieldType})";
    }
}
