using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// A transition that an issue can take, as issue/{id}/transitions returns it.
    /// </summary>
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueTransition : NamedResource
    {
        /// <summary>
        /// Each flag reads false when the response leaves it out, so false can also mean absent.
        /// </summary>
        [JsonProperty("isLooped")]
        public bool IsLooped { get; set; }

        [JsonProperty("isGlobal")]
        public bool IsGlobal { get; set; }

        [JsonProperty("isInitial")]
        public bool IsInitial { get; set; }

        [JsonProperty("isAvailable")]
        public bool IsAvailable { get; set; }

        [JsonProperty("isConditional")]
        public bool IsConditional { get; set; }
    }
}
