/*
 * Adds a single user, deserialized as a UserDto, to the common fields.
 */
using Evmeto.Slack.Client.Data;
using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Response
{
    public sealed class UsersInfoResponse : SlackResponse
    {
        [JsonProperty("user")]
        public UserDto User { get; set; }
    }
}
