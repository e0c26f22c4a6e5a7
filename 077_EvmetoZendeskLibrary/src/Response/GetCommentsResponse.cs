/*
 * Deserializes a list of comments plus the "next_page" string; NextPage stays null when the JSON
 * omits that key or sets it to null.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetCommentsResponse : ZendeskResponse
    {
        [JsonProperty("comments")]
        public List<Comment> Comments { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
