using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    /// <summary>
    /// Represents a selection value.
    /// </summary>
    public sealed class SelectionValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionValue"/> class.
        /// </summary>
        /// <param name="id">The value identifier.</param>
        /// <param name="name">The value name.</param>
        [JsonConstructor]
        public SelectionValue(int id, string name)
        {
            // Both values are kept exactly as deserialized. A missing "id" gives 0 and a missing
            // "name" gives null.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the value identifier.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; }

        /// <summary>
        /// Gets the value name.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; }
    }
}
