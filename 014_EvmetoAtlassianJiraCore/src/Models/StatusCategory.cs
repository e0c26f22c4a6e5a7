using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Category to which the status belongs.
    /// </summary>
#endif
    [System.Serializable]
    public sealed class StatusCategory : NamedResource
    {
        /// <summary>
        /// Key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
