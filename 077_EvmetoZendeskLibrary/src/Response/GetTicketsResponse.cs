/*
 * Page of tickets from the "tickets" array with the "next_page" string; either is null when the
 * JSON omits it.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetTicketsResponse : ZendeskResponse
    {
        [JsonProperty("tickets")]
        public List<Ticket> Tickets { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
