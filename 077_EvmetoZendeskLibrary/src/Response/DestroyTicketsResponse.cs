/*
 * Internal response type that reads a job status from "job_status" alongside the inherited error
 * fields.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
     internal class DestroyTicketsResponse : ZendeskResponse
    {
        [JsonProperty("job_status")]
        public JobStatus JobStatus { get; set; }
    }
}
