/*
 * Holds the type description of a field, read from JSON; only the attributed properties take part
 * in serialization.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class FieldSchema
    {
        [JsonProperty("custom")]
        public string Custom { get; set; }

        [JsonProperty("customId")]
        public int? CustomId { get; set; }

        [JsonProperty("items")]
        public string Items { get; set; }

        [JsonProperty("system")]
        public string System { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// A null CustomId prints as nothing, so Type "string" alone gives " (string)".
        /// </summary>
        public override string ToString() => $"{CustomId} ({Type})";
    }
}
