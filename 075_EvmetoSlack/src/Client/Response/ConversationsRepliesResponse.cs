/*
 * Page of thread replies. The Messages list is created on first read so it is never null, and
 * has_more comes straight from the JSON rather than from the cursor.
 */
using System.Collections.Generic;
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ConversationsRepliesResponse : SlackListResponse
    {
        private List<MessageDto> _messages;

        [JsonProperty("messages")]
        public List<MessageDto> Messages { get => _messages ?? (_messages = new List<MessageDto>()); set => _messages = value; }

        [JsonProperty("has_more")]
        public bool HasMore { get; set; }
    }
}
