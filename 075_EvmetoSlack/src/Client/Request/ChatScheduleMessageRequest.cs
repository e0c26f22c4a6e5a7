/*
 * JSON body for scheduling a message. link_names and parse start at true and "full", while
 * reply_broadcast, thread_ts and the unfurl flags are nullable and omitted when unset. LinkNames
 * is nullable too but has no ignore setting, so setting it to null writes an explicit null.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatScheduleMessageRequest
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("link_names")]
        public bool? LinkNames { get; set; } = true;

        [JsonProperty("parse")]
        public string Parse { get; set; } = "full";

        /// <summary>
        /// Unix time in seconds. It is a long defaulting to 0, so it is sent as 0 if the builder's
        /// PostAt is never called.
        /// </summary>
        [JsonProperty("post_at")]
        public long PostAt { get; set; }

        [JsonProperty("reply_broadcast", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ReplyBroadcast { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("thread_ts", NullValueHandling = NullValueHandling.Ignore)]
        public string ThreadTs { get; set; }

        [JsonProperty("unfurl_links", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UnfurlLinks { get; set; }

        [JsonProperty("unfurl_media", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UnfurlMedia { get; set; }
    }
}
