/*
 * Shape of the JSON error body that IvantiService.CheckForError parses when a request completes
 * with a non-success status. The message list is joined into the exception text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public class ErrorResponse
    {
        [JsonProperty("code")]
        public string ErrorCode { get; set; }

        [JsonProperty("description")]
        public string ErrorDescription { get; set; }

        [JsonProperty("message")]
        public List<string> ErrorMessage { get; set; }

        [JsonProperty("help")]
        public string ErrorHelp { get; set; }
    }
}
