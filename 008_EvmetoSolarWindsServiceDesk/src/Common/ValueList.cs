/*
 * Configures list-backed values. Name holds one or more names and is empty when the JSON omits it.
 * Two flags choose mapping names to IDs or IDs to names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public class ValueList
    {
        [JsonProperty("MapNameToId")]
        public bool MapNameToId { get; set; }

        [JsonProperty("MapIdToName")]
        public bool MapIdToName { get; set; }

        [JsonProperty("Name")]
        public IList<string> Name { get; set; } = new List<string>();
    }
}
