/*
 * JSON body for creating a conversation. A null is_private or team_id is written as an explicit
 * null, not omitted.
 */
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Request
{
    internal sealed class ConversationsCreateRequest
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("is_private")]
        public bool? IsPrivate { get; set; }
        
        [JsonProperty("team_id")]
        public string TeamId { get; set; }
    }
}
