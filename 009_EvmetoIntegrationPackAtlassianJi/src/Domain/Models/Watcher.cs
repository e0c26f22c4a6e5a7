/*
 * Maps a watch count from JSON; a missing count prints as "0", not as an empty string.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Watcher
    {
        [JsonProperty("watchCount")]
        public int? WatchCount { get; set; }

        public override string ToString() => WatchCount?.ToString() ?? "0";
    }
}
