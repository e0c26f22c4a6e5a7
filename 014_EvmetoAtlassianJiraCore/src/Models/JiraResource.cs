using Newtonsoft.Json;
using System;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Base type for a resource in Jira
    /// </summary>
#endif
    [System.Serializable]
    public abstract class JiraResource
    {
        /// <summary>
        /// Resource ID
        /// </summary>
        [JsonProperty("id")]
        [OutputProperty(Description = "The unique ID of the resource.")]
        public string Id { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Id;
        }
    }

#if INTERNALAPI
    /// <summary>
    /// Base type for a resource in Jira that has a name as well as an ID
    /// </summary>
#endif
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class NamedResource : JiraResource
    {
        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        [OutputProperty(Description = "The name of the resource.")]
        public string Name { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{Name} ({Id})";
        }
    }
}
