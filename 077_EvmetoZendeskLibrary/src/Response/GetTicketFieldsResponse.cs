/*
 * Reads the "ticket_fields" array into TicketFields and "next_page" into NextPage, beside the base
 * error, description and details fields.
 */
using System.Collections.Generic;
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetTicketFieldsResponse : ZendeskResponse
    {
        [JsonProperty("ticket_fields")]
        public List<TicketField> TicketFields { get; set; }

        [JsonProperty("next_page")]
        public string NextPage { get; set; }
    }
}
