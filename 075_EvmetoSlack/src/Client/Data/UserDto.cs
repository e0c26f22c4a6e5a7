using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A user as the Web API returns it.
    /// </summary>
    public sealed class UserDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("team_id")]
        public string TeamId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// A member missing from the JSON leaves these bool flags false, so false can mean either
        /// "no" or "not sent".
        /// </summary>
        [JsonProperty("deleted")]
        public bool IsDeleted { get; set; }

        [JsonProperty("color")]
        public string Color { get; set; }

        [JsonProperty("real_name")]
        public string RealName { get; set; }

        [JsonProperty("tz")]
        public string TimeZone { get; set; }

        [JsonProperty("tz_label")]
        public string TimeZoneLabel { get; set; }

        /// <summary>
        /// A long, not an int. A missing tz_offset reads as 0, which looks the same as a zero
        /// offset.
        /// </summary>
        [JsonProperty("tz_offset")]
        public long TimeZoneOffset { get; set; }

        [JsonProperty("profile")]
        public ProfileDto Profile { get; set; }

        [JsonProperty("is_admin")]
        public bool IsAdmin { get; set; }

        [JsonProperty("is_primary_owner")]
        public bool IsPrimaryOwner { get; set; }

        [JsonProperty("is_restricted")]
        public bool IsRestricted { get; set; }

        [JsonProperty("is_ultra_restricted")]
        public bool IsUltraRestricted { get; set; }

        [JsonProperty("is_bot")]
        public bool IsBot { get; set; }

        [JsonProperty("is_app_user")]
        public bool IsAppUser { get; set; }

        [JsonProperty("is_email_confirmed")]
        public bool IsEmailConfirmed { get; set; }

        [JsonProperty("updated")]
        public long Updated { get; set; }
    }
}
