/*
 * Single-group response that reads one Group object from the "group" key.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetGroupResponse : ZendeskResponse
    {
        [JsonProperty("group")]
        public Group Group { get; set; }
    }
}
