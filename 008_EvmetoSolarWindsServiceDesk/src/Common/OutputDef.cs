/*
 * Describes the output side of a configured field: its name and data type, the optional Parent
 * list (read into Parents), a negation flag, and whether sorting is allowed and under which name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public class OutputDef
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("DataType")]
        public string DataType { get; set; }

        [JsonProperty("Parent")]
        public IList<string> Parents { get; set; }

        [JsonProperty("NegateValue")]
        public bool NegateValue { get; set; }

        [JsonProperty("CanSort")]
        public bool CanSort { get; set; }

        [JsonProperty("SortName")]
        public string SortName { get; set; }
    }
}
