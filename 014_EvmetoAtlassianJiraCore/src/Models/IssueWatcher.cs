using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// User watching an issue
    /// </summary>
#endif
    [System.Serializable]
    public sealed class IssueWatcher
    {
        /// <summary>
        /// User ID
        /// </summary>
        [JsonProperty("accountId")]
        public string AccountId { get; set; }

        /// <summary>
        /// Display name
        /// </summary>
        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// If the user is active
        /// </summary>
        [JsonProperty("active")]
        public bool IsActive { get; set; }
    }
}
