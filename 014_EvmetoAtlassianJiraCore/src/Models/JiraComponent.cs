using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// A component within a Jira project
    /// </summary>
#endif
    [System.Serializable]
    public sealed class JiraComponent : NamedResource
    {
        /// <summary>
        /// Component description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
