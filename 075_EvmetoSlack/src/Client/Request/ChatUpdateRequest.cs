/*
 * JSON body for editing a message, identified by channel and ts. Those two are set once by the
 * constructor and have no setters. text and reply_broadcast drop out when null, while link_names
 * and parse are always sent.
 */
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatUpdateRequest
    {
        /// <summary>
        /// Throws through EnsureThat if either argument is null or empty, so every instance carries
        /// both identifiers.
        /// </summary>
        public ChatUpdateRequest(string channel, string timestamp)
        {
            Channel = Ensure.String.IsNotNullOrEmpty(channel, nameof(Channel));
            Timestamp = Ensure.String.IsNotNullOrEmpty(timestamp);
        }

        [JsonProperty("channel")]
        public string Channel { get; }

        [JsonProperty("link_names")]
        public bool LinkNames { get; set; } = true;

        [JsonProperty("parse")]
        public string Parse { get; set; } = "full";

        [JsonProperty("reply_broadcast", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ReplyBroadcast { get; set; }

        [JsonProperty("text", NullValueHandling = NullValueHandling.Ignore)]
        public string Text { get; set; }

        [JsonProperty("ts")]
        public string Timestamp { get; }
    }
}
