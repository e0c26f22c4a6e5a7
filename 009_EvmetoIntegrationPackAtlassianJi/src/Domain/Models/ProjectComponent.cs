/*
 * Maps a component of a project from JSON, keeping only its Id and its name.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ProjectComponent
    {
        // https://developer.atlassian.com/cloud/jira/platform/rest/v3/#api-rest-api-3-component-id-get
        // https://developer.atlassian.com/cloud/jira/platform/rest/v2/#api-rest-api-2-component-get

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Prints as name then Id, for example "Backend (10100)"; a missing Id leaves empty
        /// parentheses.
        /// </summary>
        public override string ToString() => $"{Name} ({Id})";
    }
}
