/*
 * Single asset response. Success needs the base error checks and an asset object whose id is a
 * positive long.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetAssetResponse : FreshserviceResponse
    {
        public Dictionary<string, object> asset { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && asset != null && HasValidId("id", asset);
        }

        private static bool HasValidId(string name, IReadOnlyDictionary<string, object> asset)
        {
            // An id of any type other than long, or a long of zero or less, fails.
            return asset.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
