using Newtonsoft.Json;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Graph.Model
{
    /// <summary>
    /// The password profile of a user.
    /// </summary>
    public class PasswordProfile
    {
        /// <summary>
        /// Gets or sets the ForceChangePasswordNextSignIn property.
        /// True if the user must change her password on the next login, otherwise false.
        /// If not set during create, it is assumed to be false.
        /// </summary>
        [JsonProperty("forceChangePasswordNextSignIn")]
        public bool? ForceChangePasswordNextSignIn { get; set; }

        /// <summary>
        /// Gets or sets the password. Only returned for the passwordProfile property for creation in a create User or Add password operations.
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
