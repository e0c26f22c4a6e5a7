/*
 * Maps progress figures from JSON, and any of them may be missing.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ProgressResponse
    {
        [JsonProperty("total")]
        public int? Total { get; set; }

        [JsonProperty("progress")]
        public int? Progress { get; set; }

        [JsonProperty("percent")]
        public double? Percent { get; set; }

        /// <summary>
        /// Missing values print as 0, so Progress 5 alone gives "Progress: 5, Total: 0, Percent:
        /// 0".
        /// </summary>
        public override string ToString() => $"Progress: {Progress ?? 0}, Total: {Total ?? 0}, Percent: {Percent ?? 0}";
    }
}
