/*
 * Holds the "organizations" array and the "next_page" value; both stay null when absent, so check
 * them before iterating or paging.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetOrganizationsResponse : ZendeskResponse
    {
        [JsonProperty("organizations")]
        public List<Organization> Organizations { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
