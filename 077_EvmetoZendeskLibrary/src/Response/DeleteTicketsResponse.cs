/*
 * Internal response whose body carries a job status object under "job_status", plus the base error
 * fields.
 */
using Evmeto.Zendesk.Library.Model;
using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Response
{
     internal class DeleteTicketsResponse : ZendeskResponse
    {
        [JsonProperty("job_status")]
        public JobStatus JobStatus { get; set; }
    }
}
