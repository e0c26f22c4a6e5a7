using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A user's profile as the Web API returns it.
    /// </summary>
    public sealed class ProfileDto
    {
        /// <summary>
        /// An absent value reads as false.
        /// </summary>
        [JsonProperty("always_active")]
        public bool AlwaysActive { get; set; }

        [JsonProperty("avatar_hash")]
        public string AvatarHash { get; set; }

        [JsonProperty("display_name_normalized")]
        public string DisplayNameNormalized { get; set; }

        /// <summary>
        /// Custom fields are keyed by field id. The dictionary is null when the profile sends no
        /// fields.
        /// </summary>
        [JsonProperty("fields")]
        public Dictionary<string, FieldDto> Fields { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// Image sizes in pixels follow the key numbers. An absent size stays null.
        /// </summary>
        [JsonProperty("image_24")]
        public string Image24 { get; set; }

        [JsonProperty("image_32")]
        public string Image32 { get; set; }

        [JsonProperty("image_48")]
        public string Image48 { get; set; }

        [JsonProperty("image_72")]
        public string Image72 { get; set; }

        [JsonProperty("image_192")]
        public string Image192 { get; set; }

        [JsonProperty("image_512")]
        public string Image512 { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("real_name")]
        public string RealName { get; set; }

        [JsonProperty("real_name_normalized")]
        public string RealNameNormalized { get; set; }

        [JsonProperty("skype")]
        public string Skype { get; set; }

        [JsonProperty("status_emoji")]
        public string StatusEmoji { get; set; }

        /// <summary>
        /// This is Unix time in seconds, and 0 means the status does not expire. An absent value
        /// also reads as 0.
        /// </summary>
        [JsonProperty("status_expiration")]
        public long StatusExpiration { get; set; }

        [JsonProperty("status_text")]
        public string StatusText { get; set; }

        [JsonProperty("status_text_canonical")]
        public string StatusTextCanonical { get; set; }

        [JsonProperty("team")]
        public string Team { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
