/*
 * One page of a list query: the @odata.count value and the records, each a name-sorted dictionary
 * of field values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class GetObjectsResponse
    {
        [JsonProperty("@odata.count")]
        public int Count { get; set; }
        [JsonProperty("value")]
        public List<SortedDictionary<string, object>> Records { get; set; }
    }
}
