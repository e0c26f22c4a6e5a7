/*
 * Maps the "deleted_tickets" array onto Tickets, so the property name differs from its JSON key;
 * NextPage reads "next_page".
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetDeletedTicketsResponse : ZendeskResponse
    {
        [JsonProperty("deleted_tickets")]
        public List<Ticket> Tickets { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
