/*
 * Ticket update response. It passes when the base error checks pass and the ticket object is not
 * null; the ticket's id is not checked.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class UpdateTicketResponse : FreshserviceResponse
    {
        public Dictionary<string, object> ticket { get; set; }

        public IDictionary<string, object> Ticket => ticket;

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && Ticket != null;
        }
    }
}
