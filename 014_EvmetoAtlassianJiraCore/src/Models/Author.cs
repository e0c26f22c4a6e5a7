using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Author of a comment
    /// </summary>
#endif
    [System.Serializable]
    [OutputObject]
    [JsonObject(MemberSerialization.OptIn)]
    public class Author
    {
        /// <summary>
        /// The account ID of the user, which uniquely identifies the user across all Atlassian products. For example, 5b10ac8d82e05b22cc7d4ef5.
        /// </summary>
        [JsonProperty("accountId")]
        [OutputProperty(Description = "The account ID of the user.")]
        public string AccountId { get; set; }

        /// <summary>
        /// The display name of the user
        /// </summary>
        [JsonProperty("displayName")]
        [OutputProperty(Description = "The display name of the user.")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Whether the user is active
        /// </summary>
        [JsonProperty("active")]
        [OutputProperty(Description = "Whether the user is active.")]
        public bool? IsActive { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return AccountId;
        }
    }
}
