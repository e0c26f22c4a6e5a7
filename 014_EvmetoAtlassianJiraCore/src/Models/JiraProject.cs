using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// A project, as project/search and an issue's project field return it.
    /// </summary>
    [System.Serializable]
    [OutputObject]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class JiraProject : NamedResource
    {
        [JsonProperty("key")]
        [OutputProperty(Description = "The key of the project.")]
        public string Key { get; set; }

        public override string ToString() => Key;
    }
}
