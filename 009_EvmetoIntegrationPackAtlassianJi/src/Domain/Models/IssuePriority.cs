using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Class representing an issue priority.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssuePriority
    {
        /// <summary>
        /// Gets or sets the id of the priority.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or a sets a flag indicating whether the priority is default.
        /// </summary>
        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets the name of the priority.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// For example "High (2)"; used for display.
        /// </summary>
        public override string ToString()
        {
            return $"{Name} ({Id})";
        }
    }
}
