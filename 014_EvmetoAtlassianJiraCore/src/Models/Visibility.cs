using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// Who may see a comment or work log: a type ("role" or "group") and its identifier.
    /// </summary>
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Visibility
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        public override string ToString() => Identifier ?? Value;
    }
}
