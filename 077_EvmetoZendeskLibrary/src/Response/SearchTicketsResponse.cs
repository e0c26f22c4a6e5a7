/*
 * Tickets come from the generic "results" key rather than "tickets"; NextPage holds "next_page"
 * and is null if absent.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
      public class SearchTicketsResponse : ZendeskResponse
    {
        [JsonProperty("results")]
        public List<Ticket> Tickets { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
