/*
 * One name/ID pair in a configured list. Id is an object, so JSON strings and JSON numbers both
 * fit.
 */
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public class ListValueDef
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("ID")]
        public object Id { get; set; }
    }
}
