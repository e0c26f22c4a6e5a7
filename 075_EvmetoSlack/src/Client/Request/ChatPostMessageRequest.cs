/*
 * Describes the JSON body of a chat post-message call for Newtonsoft.Json. Properties that ignore
 * nulls are left out of the JSON while unset. Channel, link_names, parse and text have no null
 * handling of their own, so they follow the serializer's setting.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatPostMessageRequest
    {
        /// <summary>
        /// Rejects a null or empty channel through EnsureThat before storing it.
        /// </summary>
        public ChatPostMessageRequest(string channel)
        {
            Channel = EnsureThat.Ensure.String.IsNotNullOrEmpty(channel, nameof(channel));
        }

        /// <summary>
        /// Leaves Channel null so the builder can set it later.
        /// </summary>
        public ChatPostMessageRequest()
        {
        }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("icon_emoji", NullValueHandling = NullValueHandling.Ignore)]
        public string IconEmoji { get; set; }

        [JsonProperty("icon_url", NullValueHandling = NullValueHandling.Ignore)]
        public string IconUrl { get; set; }

        /// <summary>
        /// Starts as true, UnfurlMedia also starts as true, and Parse starts as "full"; these
        /// defaults stay in the body unless overwritten.
        /// </summary>
        [JsonProperty("link_names")]
        public bool? LinkNames { get; set; } = true;

        [JsonProperty("mrkdwn", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Mrkdwn { get; set; }

        [JsonProperty("parse")]
        public string Parse { get; set; } = "full";

        [JsonProperty("reply_broadcast", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ReplyBroadcast { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("thread_ts", NullValueHandling = NullValueHandling.Ignore)]
        public string ThreadTs { get; set; }

        [JsonProperty("unfurl_links", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UnfurlLinks { get; set; }

        [JsonProperty("unfurl_media", NullValueHandling = NullValueHandling.Ignore)]
        public bool? UnfurlMedia { get; set; } = true;
    }
}
