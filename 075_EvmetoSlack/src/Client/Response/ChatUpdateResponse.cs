/*
 * Reply shape for editing a message: channel, ts, text and the updated MessageDto.
 * SetMessageCommand writes only its Timestamp to the pipeline, once per updated message.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ChatUpdateResponse : SlackResponse
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("message")]
        public MessageDto Message { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("ts")]
        public string Timestamp { get; set; }
    }
}
