using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Model representing a JIRA group
    /// </summary>
#endif
    [System.Serializable]
    [OutputObject]
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public sealed class AtlassianGroup
    {
        /// <summary>
        /// The ID of the group, which uniquely identifies the group across all Atlassian products. For example, 952d12c3-5b5b-4d04-bb32-44d383afc4b2.
        /// </summary>
        [JsonProperty("GroupId")]
        [OutputProperty("The ID of the group.")]
        public string GroupId { get; set; }

        /// <summary>
        /// The name of the group.
        /// </summary>
        [JsonProperty("Name")]
        [OutputProperty("The name of the group.")]
        public string Name { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{Name} ({GroupId})";
        }
    }
}
