/*
 * Binds the generic "results" array to Organizations, so the JSON key and property name differ;
 * NextPage reads "next_page".
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class SearchOrganizationsResponse : ZendeskResponse
    {
        [JsonProperty("results")]
        public List<Organization> Organizations { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
