/*
 * Single requester response. Success needs the base error checks and a requester object whose id
 * is a positive long.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetRequesterResponse : FreshserviceResponse
    {
        public Dictionary<string, object> requester { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && requester != null && HasValidId("id", requester);
        }

        private static bool HasValidId(string name, IReadOnlyDictionary<string, object> requester)
        {
            // An id of any type other than long, or a long of zero or less, fails.
            return requester.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
