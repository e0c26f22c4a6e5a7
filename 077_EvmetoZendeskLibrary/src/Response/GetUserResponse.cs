/*
 * Holds one User read from the "user" key, plus the inherited error fields.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetUserResponse : ZendeskResponse
    {
        [JsonProperty("user")]
        public User User { get; set; }
    }
}
