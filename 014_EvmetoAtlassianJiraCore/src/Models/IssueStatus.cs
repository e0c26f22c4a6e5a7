using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Status
    /// </summary>
#endif
    [System.Serializable]
    public sealed class IssueStatus : NamedResource
    {
        /// <summary>
        /// category to which the status belongs.
        /// </summary>
        [JsonProperty("statusCategory")]
        public string Category { get; set; }
    }
}
