/*
 * Request body for BulkUpdate. It holds the URI list and a copy of the property dictionary,
 * serialized under the lower-case names uris and properties.
 */
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    internal class BulkUpdateBody
    {
        public BulkUpdateBody(IEnumerable<string> swisUriList, IDictionary<string,object> data)
        {
            this.uris = swisUriList.ToArray();
            this.properties = new Dictionary<string, object>(data);
        }

        public string[] uris { get; set; }
        public Dictionary<string, object> properties  { get; set; }
    }
}
