/*
 * Maps a resolution entry from JSON: its Id, its name and whether it is the default.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueResolution
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Prints as name then Id, for example "Done (10000)".
        /// </summary>
        public override string ToString() => $"{Name} ({Id})";
    }
}
