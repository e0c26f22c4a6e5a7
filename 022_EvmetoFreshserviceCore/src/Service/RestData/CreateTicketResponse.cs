/*
 * Response to creating a ticket, where the ticket sits inside a nested item object. It succeeds
 * only when the base error checks pass, status holds boolean true, and the nested ticket has a
 * positive long display_id.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class CreateTicketResponse : FreshserviceResponse
    {
        public GetTicketResponse item { get; set; }

        public object redirect { get; set; }

        /// <summary>
        /// Null when item is absent, which then fails the validity check instead of throwing.
        /// </summary>
        public IDictionary<string, object> Ticket => item?.ticket;

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && HasSuccessfulStatus && IsValid(Ticket);
        }

        private bool HasSuccessfulStatus
        {
            get
            {
                // A missing status, or one deserialized as a string such as "true", gives false.
                var hasSuccessfulStatus = status is bool successfulStatus && successfulStatus;

                return hasSuccessfulStatus;
            }
        }

        private static bool IsValid(IDictionary<string, object> ticket)
        {
            return ticket != null && HasValidId("display_id", ticket);
        }

        private static bool HasValidId(string name, IDictionary<string, object> ticket)
        {
            return ticket.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
