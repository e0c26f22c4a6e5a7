/*
 * Single ticket response. Success needs the base error checks and a ticket object whose id is a
 * positive long.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetTicketResponse : FreshserviceResponse
    {
        public Dictionary<string, object> ticket { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && ticket != null && HasValidId("id", ticket);
        }

        private static bool HasValidId(string name, IReadOnlyDictionary<string, object> ticket)
        {
            // An id of any type other than long, or a long of zero or less, fails.
            return ticket.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
