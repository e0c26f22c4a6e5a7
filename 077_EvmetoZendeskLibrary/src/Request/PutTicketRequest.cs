/*
 * Ticket fields as a name-to-value dictionary, serialized by Json.NET under the "ticket" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Request
{
     public class PutTicketRequest
    {
        [JsonProperty("ticket")]
         public IDictionary<string, object> Ticket { get; set; }
    }
}
