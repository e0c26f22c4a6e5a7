/*
 * Maps a single option value from JSON and also serves as the child of OptionWithChildResponse.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class OptionResponse
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
