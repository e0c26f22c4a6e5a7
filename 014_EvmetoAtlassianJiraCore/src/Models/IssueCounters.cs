using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// The watches field of an issue.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class WatcherResponse
    {
        [JsonProperty("watchCount")]
        public int? WatchCount { get; set; }

        [JsonProperty("isWatching")]
        public bool IsWatching { get; set; }

        public override string ToString() => WatchCount?.ToString() ?? "0";
    }

    /// <summary>
    /// The votes field of an issue.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class VotesResponse
    {
        [JsonProperty("votes")]
        public int? Votes { get; set; }

        [JsonProperty("hasVoted")]
        public bool HasVoted { get; set; }

        public override string ToString() => Votes?.ToString() ?? "0";
    }

    /// <summary>
    /// The progress and aggregateprogress fields of an issue.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class ProgressResponse
    {
        [JsonProperty("progress")]
        public long? Progress { get; set; }

        [JsonProperty("total")]
        public long? Total { get; set; }

        [JsonProperty("percent")]
        public double? Percent { get; set; }

        public override string ToString() => $"Progress: {Progress ?? 0}, Total: {Total ?? 0}, Percent: {Percent ?? 0}";
    }
}
