using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Model
{
    /// <summary>
    /// Represents a ServiceDesk Plus request template
    /// </summary>
    public sealed class RequestTemplate
    {
        public RequestTemplate(string id, string name)
        {
            Id = id;
            Name = name;

            MandatoryFields = new List<string>();
            OptionalFields = new List<string>();
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        [JsonProperty("id")]
        public string Id { get; }

        /// <summary>
        /// Gets the name of the request template.
        /// </summary>
        /// <value>The name.</value>
        [JsonProperty("name")]
        public string Name { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is default.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        [JsonProperty("isDefault")]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets the mandatory fields.
        /// </summary>
        /// <value>The mandatory fields.</value>
        [JsonProperty("mandatoryFields")]
        public IList<string> MandatoryFields { get; }

        /// <summary>
        /// Gets the optional fields.
        /// </summary>
        /// <value>The optional fields.</value>
        [JsonProperty("optionalFields")]
        public IList<string> OptionalFields { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
