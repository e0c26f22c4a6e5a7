/*
 * JSON body for an ephemeral chat post. link_names and parse are always sent, with defaults of
 * true and "full". The icon, thread and user fields are left out of the JSON when they are null.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatPostEphemeralRequest
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("icon_emoji", NullValueHandling = NullValueHandling.Ignore)]
        public string IconEmoji { get; set; }

        [JsonProperty("icon_url", NullValueHandling = NullValueHandling.Ignore)]
        public string IconUrl { get; set; }

        /// <summary>
        /// Plain bool, so it is always serialized; the builder has no setter that changes it.
        /// </summary>
        [JsonProperty("link_names")]
        public bool LinkNames { get; set; } = true;

        [JsonProperty("parse")]
        public string Parse { get; set; } = "full";

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("thread_ts", NullValueHandling = NullValueHandling.Ignore)]
        public string ThreadTs { get; set; }

        [JsonProperty("user", NullValueHandling = NullValueHandling.Ignore)]
        public string UserId { get; set; }
    }
}
