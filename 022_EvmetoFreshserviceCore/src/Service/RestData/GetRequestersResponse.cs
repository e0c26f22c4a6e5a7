/*
 * Requester list response. It passes when the base error checks pass and requesters is not null;
 * an empty list passes.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetRequestersResponse : FreshserviceResponse
    {
        public List<Dictionary<string, object>> requesters { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && requesters != null;
        }
    }
}
