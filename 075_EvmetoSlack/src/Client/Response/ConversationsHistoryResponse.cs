/*
 * Page of channel history: a message list plus has_more, latest and channel action fields, with
 * the cursor inherited from SlackListResponse. Here has_more is read from the JSON, not derived
 * from the cursor as it is in the list responses.
 */
using System.Collections.Generic;
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ConversationsHistoryResponse : SlackListResponse
    {
        private List<MessageDto> _messages;

        [JsonProperty("channel_actions_count")]
        public int ChannelActionsCount { get; set; }

        [JsonProperty("channel_actions_ts")]
        public string ChannelActionsTs { get; set; }

        [JsonProperty("has_more")]
        public bool HasMore { get; set; }

        [JsonProperty("latest")]
        public string Latest { get; set; }

        /// <summary>
        /// Created lazily, so reading Messages never yields null, even if the reply omitted
        /// messages or set it to null.
        /// </summary>
        [JsonProperty("messages")]
        public List<MessageDto> Messages { get => _messages ?? (_messages = new List<MessageDto>()); set => _messages = value; }

        [JsonProperty("pin_count")]
        public bool PinCount { get; set; }
    }
}
