/*
 * Ticket field list response. It passes when the base error checks pass and TicketFields is not
 * null, even if the list is empty.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetTicketFieldsResponse : FreshserviceResponse
    {
        public List<TicketField> TicketFields { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && TicketFields != null;
        }
    }
}
