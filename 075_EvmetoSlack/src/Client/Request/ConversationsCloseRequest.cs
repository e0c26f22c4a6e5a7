/*
 * Payload naming a single channel, serialized by Newtonsoft.Json as "channel"; the parameterless
 * constructor serves deserialization, while the other rejects null or empty input.
 */
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    public class ConversationsCloseRequest
    {
        public ConversationsCloseRequest(string channel)
        {
            Channel = Ensure.String.IsNotNullOrEmpty(channel);
        }

        [JsonConstructor]
        public ConversationsCloseRequest()
        {
        }

        [JsonProperty("channel")]
        public string Channel { get; set; }
    }
}
