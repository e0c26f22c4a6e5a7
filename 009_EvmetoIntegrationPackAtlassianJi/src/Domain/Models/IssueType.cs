/*
 * Maps the numeric Id and name of an issue type from JSON; with no opt-in attribute, every public
 * property is serialized.
 */
using Newtonsoft.Json;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    public class IssueType
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString() => $"{Name} ({Id})";
    }
}
