/*
 * Results arrive under the generic "results" key, which this type binds to Groups; NextPage reads
 * "next_page".
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class SearchGroupsResponse : ZendeskResponse
    {
        [JsonProperty("results")]
        public List<Group> Groups { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
