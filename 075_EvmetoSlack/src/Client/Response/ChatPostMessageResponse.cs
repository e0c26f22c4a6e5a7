/*
 * Reply shape for posting a message: channel, ts and the posted message as a MessageDto.
 * SendMessageCommand maps that message and writes it to the pipeline.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ChatPostMessageResponse : SlackResponse
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("message")]
        public MessageDto Message { get; set; }

        [JsonProperty("ts")]
        public string Timestamp { get; set; }
    }
}
