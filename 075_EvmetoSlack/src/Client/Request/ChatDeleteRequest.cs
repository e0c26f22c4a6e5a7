/*
 * JSON shape with channel and ts fields, filled by ChatDeleteRequestBuilder through its implicit
 * conversion.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ChatDeleteRequest
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("ts")]
        public string Timestamp { get; set; }
    }
}
