/*
 * One configured filter operator. FilterDef matches the Name list against PowerShell operator
 * names together with NullValue, and GetFixedOperatorDef takes the first entry that has a
 * FixedValue.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    public class OperatorDef
    {
        [JsonProperty("FilterName")]
        public string FilterName { get; set; }

        [JsonProperty("FixedValue")]
        public object FixedValue { get; set; }

        [JsonProperty("NullValue")]
        public bool NullValue { get; set; }

        [JsonProperty("Name")]
        public IList<string> Name { get; set; } = new List<string>();
    }
}
