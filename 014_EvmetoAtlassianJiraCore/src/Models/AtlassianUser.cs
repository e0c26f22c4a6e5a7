using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
    /// <summary>
    /// A user account, as the user, users and assignable-user searches return it.
    /// </summary>
    [System.Serializable]
    [OutputObject]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class AtlassianUser
    {
        /// <summary>
        /// AccountId is what ToString returns, so formatting a user as text shows this ID, not the
        /// display name, and gives null when the response had no account ID.
        /// </summary>
        [JsonProperty("accountId")]
        [OutputProperty(Description = "The account ID of the user.")]
        public string AccountId { get; set; }

        [JsonProperty("name")]
        [OutputProperty(Description = "The name of the user.")]
        public string Name { get; set; }

        [JsonProperty("displayName")]
        [OutputProperty(Description = "The display name of the user.")]
        public string DisplayName { get; set; }

        [JsonProperty("emailAddress")]
        [OutputProperty(Description = "The email address of the user.")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// False both when the account is inactive and when the JSON leaves "active" out, since a
        /// bool cannot hold null.
        /// </summary>
        [JsonProperty("active")]
        [OutputProperty(Description = "Whether the user is active.")]
        public bool IsActive { get; set; }

        [JsonProperty("accountType")]
        [OutputProperty(Description = "The type of the account, such as atlassian or app.")]
        public string AccountType { get; set; }

        [JsonProperty("locale")]
        [OutputProperty(Description = "The locale of the user.")]
        public string Locale { get; set; }

        [JsonProperty("timeZone")]
        [OutputProperty(Description = "The time zone of the user.")]
        public string TimeZone { get; set; }

        public override string ToString() => AccountId;
    }
}
