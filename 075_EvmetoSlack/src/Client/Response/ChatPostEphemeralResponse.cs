/*
 * Adds the message_ts field, exposed as Timestamp, to the common response fields.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ChatPostEphemeralResponse : SlackResponse
    {
        [JsonProperty("message_ts")]
        public string Timestamp { get; set; }
    }
}
