/*
 * Single-ticket response: one Ticket deserialized from the "ticket" key.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class GetTicketResponse : ZendeskResponse
    {
        [JsonProperty("ticket")]
        public Ticket Ticket { get; set; }
    }
}
