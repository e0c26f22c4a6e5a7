/*
 * Body for opening a conversation, serialized by Newtonsoft.Json with users as one comma-joined
 * string and a nullable return_im.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsOpenRequest
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("return_im")]
        public bool? ReturnFullChannel { get; set; }

        [JsonProperty("users")]
        public string Users { get; set; }
    }
}
