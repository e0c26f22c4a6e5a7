/*
 * Adds the already_closed flag, which stays false when the key is absent.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class ConversationsCloseResponse : SlackResponse
    {
        [JsonProperty("already_closed")]
        public bool AlreadyClosed { get; set; }
    }
}
