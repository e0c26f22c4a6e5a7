/*
 * Asset list response that exposes assets as the generic Records. An empty list passes; a null
 * list fails.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetAssetsResponse : GetRecordsResponse
    {
        public List<Dictionary<string, object>> assets { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && assets != null;
        }

        public override List<Dictionary<string, object>> Records => assets;
    }
}
