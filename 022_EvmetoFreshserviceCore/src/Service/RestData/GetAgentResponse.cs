/*
 * Single agent response. Success needs the base error checks and an agent object whose id is a
 * positive long.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetAgentResponse : FreshserviceResponse
    {
        public Dictionary<string, object> agent { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && agent != null && HasValidId("id", agent);
        }

        private static bool HasValidId(string name, IReadOnlyDictionary<string, object> agent)
        {
            // An id of any type other than long, or a long of zero or less, fails.
            return agent.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
