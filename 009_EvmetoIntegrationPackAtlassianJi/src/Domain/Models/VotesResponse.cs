/*
 * Maps a vote count from JSON; a missing count prints as "0".
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class VotesResponse
    {
        [JsonProperty("votes")]
        public int? Votes { get; set; }

        public override string ToString() => Votes?.ToString() ?? "0";
    }
}
