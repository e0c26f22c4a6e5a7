/*
 * JSON body holding only the channel, with no validation on its setter.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    /// <summary>
    /// ConversationsArchiveRequest
    /// </summary>
    internal class ConversationsArchiveRequest
    {
        [JsonProperty("channel")]
        public string Channel { get; set; }
    }
}
