using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    /// <summary>
    /// One field entry in the configuration file. Filter may be absent, and
    /// ObjectDef.GetFilterFieldDef accepts only fields that have one.
    /// </summary>
    public class FieldDef
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        // Input from the object API retrieved when implementing the data definitions.
        //
        // NOTE: Type must match Type Information Concepts
        [JsonProperty("Input")]
        public InputDef Input { get; set; }

        // Ouput From the object API retrieved when implementing the data definitions.
        //
        // NOTE: Type must match Type Information Concepts
        [JsonProperty("Output")]
        public OutputDef Output { get; set; }

        // Optionally search defintions for filtering
        [JsonProperty("Filter")]
        public FilterDef Filter { get; set; }
    }
}
