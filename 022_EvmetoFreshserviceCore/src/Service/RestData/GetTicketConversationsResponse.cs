/*
 * Ticket conversation list response that exposes conversations as the generic Records. An empty
 * list passes; a null list fails.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetTicketConversationsResponse : GetRecordsResponse
    {
        public List<Dictionary<string, object>> conversations { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && conversations != null;
        }

        public override List<Dictionary<string, object>> Records => conversations;
    }
}
