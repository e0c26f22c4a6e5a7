/*
 * Adds the opened channel, deserialized as a ChannelDto, to the common response fields.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ConversationsOpenResponse : SlackResponse
    {
        [JsonProperty("channel")]
        public ChannelDto Channel { get; set; }
    }
}
