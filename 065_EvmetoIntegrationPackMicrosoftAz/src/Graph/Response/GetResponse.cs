/*
 * One page of a Graph list response: the items in "value" plus an @odata.nextLink that
 * GetItemPages follows until it is null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Response
{
    public class GetResponse<TM>
    {
        [JsonProperty("@odata.context")]
        public string Context { get; set; }

        [JsonProperty("@odata.nextLink")]
        public string NextLink { get; set; }

        [JsonProperty("value")]
        //Using List<TM> for serialization/deserialization without exceptions
        public List<TM> Value { get; internal set; }
    }
}
