using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// Every member is a string or a long?, so any field missing from the JSON stays null rather
    /// than defaulting to zero or empty.
    /// </summary>
    public class Requester
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// Gets or sets the locale identifier.
        /// </summary>
        /// <value>
        /// The locale identifier.
        /// </value>
        [JsonProperty("locale_id")]
        public long? LocaleId { get; set; }
        /// <summary>
        /// Gets or sets the locale.
        /// </summary>
        /// <value>
        /// The locale.
        /// </value>
        [JsonProperty("locale")]
        public string Locale { get; set; }
    }
}
