/*
 * Maps a user both ways: the JSON attributes read it from JSON, and the Orchestrator attributes
 * publish each property as an output and a filter. Without an opt-in JsonObject attribute,
 * Newtonsoft uses its default member handling.
 */
using Newtonsoft.Json;
using Evmeto.IntegrationPack.Atlassian.Jira.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [ActivityData]
    public class User
    {
        /// <summary>
        /// Each property pairs a JSON name with a published display name, and the two differ; for
        /// example, accountId is published as Account Id.
        /// </summary>
        [JsonProperty("accountId")]
        [ActivityOutput("Account Id")]
        [ActivityFilter("Account Id")]
        public string AccountId { get; set; }

        [JsonProperty("emailAddress")]
        [ActivityOutput("Email Address")]
        [ActivityFilter("Email Address")]
        public string EmailAddress { get; set; }

        [JsonProperty("name")]
        [ActivityOutput("Name")]
        [ActivityFilter("Name")]
        public string Name { get; set; }

        [JsonProperty("displayName")]
        [ActivityOutput("Display Name")]
        [ActivityFilter("Display Name")]
        public string DisplayName { get; set; }

        [JsonProperty("active")]
        [ActivityOutput("Active")]
        [ActivityFilter("Active")]
        public bool Active { get; set; }

        [JsonProperty("locale")]
        [ActivityOutput("Locale")]
        [ActivityFilter("Locale")]
        public string Locale { get; set; }

        [JsonProperty("timeZone")]
        [ActivityOutput("Time Zone")]
        [ActivityFilter("Time Zone")]
        public string TimeZone { get; set; }
    }
}
