/*
 * Generic over T, so the caller picks the type that "job_status" deserializes into.
 */
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
     internal class GetJobStatusResponse<T> : ZendeskResponse
    {
        [JsonProperty("job_status")]
        public T JobStatus { get; set; }
    }
}
