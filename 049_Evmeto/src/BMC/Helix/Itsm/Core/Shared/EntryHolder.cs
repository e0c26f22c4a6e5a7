using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents a wrapping object around a Remedy entry. This type is intended to be used
    /// alongside REST resource calls that deal explicitly with generic fields.
    /// </summary>
    public sealed class EntryHolder<T>
    {
        /// <summary>
        /// Gets/sets the generic Remedy form data object.
        /// </summary>
        /// <value>
        /// The entries.
        /// </value>
        [JsonProperty("values")]
        public T Entry { get; set; }
    }
}
