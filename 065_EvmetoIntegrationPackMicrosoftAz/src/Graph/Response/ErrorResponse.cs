/*
 * Outer Graph error envelope whose "error" member holds the GraphError that CheckForErrors reads.
 */
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Response
{
    public class ErrorResponse
    {
        [JsonProperty("error")]
        public GraphError GraphError { get; set; }
    }
}
