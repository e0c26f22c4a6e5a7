using Newtonsoft.Json;

namespace Evmeto.Zendesk.Library.Model
{
    /// <summary>
    /// The values and names of the options available in a dropdown or multiselect ticket field
    /// </summary>
    public class CustomFieldOptions
    {
        /// <summary>
        /// Automatically assigned when the option is created
        /// </summary>
        [JsonProperty("id")]
        public long? Id { get; set; }

        /// <summary>
        /// The name of the custom ticket field option
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The value of the custom ticket field option
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
