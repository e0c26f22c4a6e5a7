using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// Response from the create-issue API
    /// </summary>
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class CreateIssueResponse
    {
        /// <summary>
        /// Issue ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Issue key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Key first, then ID in parentheses: Key "ABC-1" and Id "10001" give "ABC-1 (10001)".
            return $"{Key} ({Id})";
        }
    }
}
