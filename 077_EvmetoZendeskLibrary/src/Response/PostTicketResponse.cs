/*
 * Reads back a single Ticket from the "ticket" key of the reply body.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class PostTicketResponse : ZendeskResponse
    {
        [JsonProperty("ticket")]
        public Ticket Ticket { get; set; }
    }
}
