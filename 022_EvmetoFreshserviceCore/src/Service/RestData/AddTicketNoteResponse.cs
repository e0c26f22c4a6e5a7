/*
 * Response to adding a ticket note. It succeeds only when the base error checks pass and the
 * conversation object has a positive long id.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class AddTicketNoteResponse : FreshserviceResponse
    {
        public Dictionary<string, object> conversation { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && conversation != null && HasValidId("id", conversation);
        }

        private static bool HasValidId(string name, IReadOnlyDictionary<string, object> ticket)
        {
            // An id that was deserialized as an int or a string fails the long pattern, as do zero
            // and negative values.
            return ticket.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
