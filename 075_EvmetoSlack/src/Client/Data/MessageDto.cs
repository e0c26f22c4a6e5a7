using Evmeto.Slack.Models;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// A message as the Web API returns it.
    /// </summary>
    public sealed class MessageDto
    {
        [JsonProperty("type")]
        public string MessageType { get; set; }

        [JsonProperty("subtype")]
        public string Subtype { get; set; }

        /// <summary>
        /// The timestamp is kept as a string such as "1234567890.123456", which also identifies the
        /// message. Parsing it as a double would lose digits needed to address the message again.
        /// </summary>
        [JsonProperty("ts")]
        public string Timestamp { get; set; }

        /// <summary>
        /// This is null outside a thread. In a thread it equals the parent's ts.
        /// </summary>
        [JsonProperty("thread_ts")]
        public string Thread { get; set; }

        /// <summary>
        /// This may be absent on bot messages, which carry BotId instead.
        /// </summary>
        [JsonProperty("user")]
        public string UserId { get; set; }

        [JsonProperty("bot_id")]
        public string BotId { get; set; }

        [JsonProperty("bot_profile")]
        public BotProfileDto BotProfile { get; set; }

        [JsonProperty("team")]
        public string Team { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("is_intro")]
        public bool IsIntro { get; set; }

        [JsonProperty("is_starred")]
        public bool IsStarred { get; set; }
    }
}
