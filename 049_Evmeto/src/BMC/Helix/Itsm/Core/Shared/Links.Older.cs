/*
 * JSON shape of a paged response's links: "next" is a list whose href is the next page URL.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public sealed class Links
    {
        [JsonProperty("next")]
        public List<LinkUrl> Next { get; set; }
    }

    public sealed class LinkUrl
    {
        [JsonProperty("href")]
        public string Link { get; set; }
    }
}
