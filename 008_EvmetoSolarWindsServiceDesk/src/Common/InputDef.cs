/*
 * Describes the input side of a configured field: its name, data types, whether it is required,
 * and an optional value list. CanCreate and CanUpdate stay true when the JSON omits them.
 */
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public class InputDef
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("DataType")]
        public string DataType { get; set; }

        [JsonProperty("Required")]
        public bool Required { get; set; }

        [JsonProperty("ApiDataType")]
        public string ApiDataType { get; set; }

        [JsonProperty("ValueList")]
        public ValueList ValueList { get; set; }

        [JsonProperty("CanCreate")]
        public bool CanCreate { get; set; } = true;

        [JsonProperty("CanUpdate")]
        public bool CanUpdate { get; set; } = true;
    }
}
