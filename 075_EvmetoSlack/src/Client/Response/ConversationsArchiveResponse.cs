/*
 * Adds a channel field, deserialized as a ChannelDto, to the common response fields.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ConversationsArchiveResponse : SlackResponse
    {
        [JsonProperty("channel")]
        public ChannelDto Channel { get; set; }
    }
}
