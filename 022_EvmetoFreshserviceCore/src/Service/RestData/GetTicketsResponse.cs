/*
 * Ticket list response that exposes tickets as the generic Records. An empty list passes; a null
 * list fails.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetTicketsResponse : GetRecordsResponse
    {
        public List<Dictionary<string, object>> tickets { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && tickets != null;
        }

        public override List<Dictionary<string, object>> Records => tickets;
    }
}
