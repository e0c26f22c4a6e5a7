/*
 * Base for paged replies, adding response_metadata, whose NextCursor the list responses use to
 * compute HasMore.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    public abstract class SlackListResponse : SlackResponse
    {
        [JsonProperty("response_metadata")]
        public ResponseMetadata ResponseMetadata { get; set; }
    }
}
