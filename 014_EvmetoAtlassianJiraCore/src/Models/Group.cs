using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Group
    /// </summary>
#endif
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Group
    {
        /// <summary>
        /// Group ID
        /// </summary>
        [JsonProperty("groupId")]
        public string GroupId { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{Name} ({GroupId})";
        }
    }
}
