using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Opt-in: only members marked JsonProperty are read or written. ToString gives e.g. "Done
    /// (10001)".
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueStatus
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("statusCategory")]
        public string Category { get; set; }

        public override string ToString() => $"{Name} ({Id})";
    }
}
