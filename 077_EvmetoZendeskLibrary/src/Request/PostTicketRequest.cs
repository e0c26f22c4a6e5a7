/*
 * Ticket fields as a free-form name-to-value dictionary, serialized under "ticket".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Request
{
     public class PostTicketRequest
    {
        [JsonProperty("ticket")]
         public IDictionary<string, object> Ticket { get; set; }
    }
}
