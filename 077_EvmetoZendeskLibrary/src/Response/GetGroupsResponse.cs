/*
 * List response with the "groups" array and a "next_page" string, each left null if the JSON lacks
 * that key.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetGroupsResponse : ZendeskResponse
    {
        [JsonProperty("groups")]
        public List<Group> Groups { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
