/*
 * JSON shape of the error object inside a Graph error response: a code, a message, and inner
 * details with the request id and timestamp. The message becomes the exception text.
 */
using System;
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    public class InnerError
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }
    }

    public class GraphError
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("innerError")]
        public InnerError InnerError { get; set; }
    }
}
