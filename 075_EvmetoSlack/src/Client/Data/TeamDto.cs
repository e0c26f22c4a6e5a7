using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A workspace (team) as the Web API returns it.
    /// </summary>
    public sealed class TeamDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }

        [JsonProperty("email_domain")]
        public string EmailDomain { get; set; }

        /// <summary>
        /// The JSON member is "icon", singular; Newtonsoft.Json matches the attribute's name, not
        /// the property's.
        /// </summary>
        [JsonProperty("icon")]
        public IconsDto Icons { get; set; }

        [JsonProperty("enterprise_id")]
        public string EnterpriseId { get; set; }

        [JsonProperty("enterprise_name")]
        public string EnterpriseName { get; set; }
    }
}
