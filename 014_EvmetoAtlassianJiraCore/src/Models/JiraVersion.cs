using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Version
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public sealed class JiraVersion : NamedResource
    {
        /// <summary>
        /// Description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Whether the version is archived
        /// </summary>
        [JsonProperty("archived")]
        public bool IsArchived { get; set; }

        /// <summary>
        /// Whether the version has been released
        /// </summary>
        [JsonProperty("released")]
        public bool IsReleased { get; set; }
    }
}
