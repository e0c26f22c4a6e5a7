/*
 * Adds channel and ts to the common response fields. The setters are private and are filled
 * through the JsonProperty attributes.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    public sealed class ChatDeleteResponse : SlackResponse
    {
        [JsonProperty("channel")]
        public string Channel { get; private set; }

        [JsonProperty("ts")]
        public string Timestamp { get; private set; }
    }
}
