using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    /// <summary>
    /// Known lists, named in the Service Desk Discovery Tool, referenced in the objects section. The module
    /// configuration Json file defines the lists, but these can be updated by invoking the Get-SdpList command
    /// and updating the permanent lists in the json file.
    /// </summary>
    public class ListDef
    {
        /// <summary>
        /// GetListDef looks lists up by this name with an exact, case-sensitive match.
        /// </summary>
        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Starts empty, so a list with no "Values" key can still be enumerated.
        /// </summary>
        [JsonProperty("Values")]
        public IList<ListValueDef> Values { get; set; } = new List<ListValueDef>();
    }
}
