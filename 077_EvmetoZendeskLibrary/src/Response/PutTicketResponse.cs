/*
 * Holds one Ticket deserialized from the "ticket" key, next to the inherited error fields.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
    public class PutTicketResponse : ZendeskResponse
    {
        [JsonProperty("ticket")]
        public Ticket Ticket { get; set; }
    }
}
