/*
 * Agent list response that exposes agents as the generic Records. An empty list still passes; only
 * a null list fails.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetAgentsResponse : GetRecordsResponse
    {
        public List<Dictionary<string, object>> agents { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && agents != null;
        }

        public override List<Dictionary<string, object>> Records => agents;
    }
}
