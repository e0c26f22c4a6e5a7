/*
 * Maps the original and the remaining time estimates from JSON as text.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class TimeTrackingResponse
    {
        [JsonProperty("originalEstimate")]
        public string OriginalEstimate { get; set; }

        [JsonProperty("remainingEstimate")]
        public string RemainingEstimate { get; set; }

        /// <summary>
        /// A null estimate prints as nothing, for example "Original Estimate: 2d, Remaining
        /// Estimate: ".
        /// </summary>
        public override string ToString() => "Original Estimate: " + OriginalEstimate +
            ", Remaining Estimate: " + RemainingEstimate;
    }
}
