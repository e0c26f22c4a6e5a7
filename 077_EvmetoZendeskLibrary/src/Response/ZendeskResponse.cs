/*
 * Defines two error shapes: a nested error object with a title and message, and a flat base with
 * error, description and details fields that the response types here inherit.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.Zendesk.Library.Response
{
    public class Error
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class ErrorResponse
    {
        [JsonProperty("error")]
        public Error Error { get; set; }
    }

    public class ZendeskResponse 
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// JRaw keeps the details JSON as unparsed raw text, so any structure there deserializes
        /// without a fixed type.
        /// </summary>
        [JsonProperty("details")]
        public JRaw Details { get; set; }
    }
}
