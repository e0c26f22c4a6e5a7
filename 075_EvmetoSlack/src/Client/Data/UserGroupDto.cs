using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A user group as the Web API returns it.
    /// </summary>
    public sealed class UserGroupDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("team_id")]
        public string TeamId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("handle")]
        public string Handle { get; set; }

        /// <summary>
        /// These date_* members stay as the raw numbers sent; nothing here converts them, and an
        /// absent one reads as 0.
        /// </summary>
        [JsonProperty("date_create")]
        public long CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("date_update")]
        public long UpdatedAt { get; set; }

        [JsonProperty("updated_by")]
        public string UpdatedBy { get; set; }

        [JsonProperty("date_delete")]
        public long DeletedAt { get; set; }

        [JsonProperty("deleted_by")]
        public string DeletedBy { get; set; }

        [JsonProperty("user_count")]
        public int UserCount { get; set; }
    }
}
