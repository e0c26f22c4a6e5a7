/*
 * Adds the team field, as a TeamDto, to the list response fields.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    internal sealed class TeamInfoResponse : SlackListResponse
    {
        [JsonProperty("team")]
        public TeamDto Team { get; set; }
    }
}
