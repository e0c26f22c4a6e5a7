using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// A child value of an allowed value.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AllowedValueChildValue
    {
        /// <summary>
        /// An option nested beneath a parent allowed value.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
