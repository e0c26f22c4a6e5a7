using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// An issue resolution, as resolution/search returns it.
    /// </summary>
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueResolution : NamedResource
    {
        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }
    }
}
