using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// An issue type, as issuetype and issue/createmeta/{project}/issuetypes return it.
    /// </summary>
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class IssueType : NamedResource
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("subtask")]
        public bool IsSubtask { get; set; }
    }
}
