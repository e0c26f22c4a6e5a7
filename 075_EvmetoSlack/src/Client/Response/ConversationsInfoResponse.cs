/*
 * Adds a single channel as a ChannelDto to the list response fields, including response_metadata.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal class ConversationsInfoResponse : SlackListResponse
    {
        [JsonProperty("channel")]
        public ChannelDto Channel { get; set; }
    }
}
