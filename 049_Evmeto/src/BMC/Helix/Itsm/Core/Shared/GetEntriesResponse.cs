using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents a wrapping object around Remedy entries. This type is intended to be used
    /// alongside REST resource calls that deal explicitly with generic fields.
    /// </summary>
    public sealed class GetEntriesResponse<T>
    {
        /// <summary>
        /// Gets/sets the generic Remedy form data object.
        /// </summary>
        /// <value>
        /// The entries.
        /// </value>
        [JsonProperty("entries")]
        public List<EntryHolder<T>> Entries { get; set; }

        /// <summary>
        /// Gets or sets information about pagination.
        /// </summary>
        /// <value>The pagination.</value>
        [JsonProperty("_links")]
        public Links Links { get; set; }
    }

    /// <summary>
    /// Represents a wrapping object around Remedy entries. This type is intended to be used
    /// alongside REST resource calls that deal explicitly with generic fields.
    /// </summary>
    public sealed class GetEntriesResponse
    {
        /// <summary>
        /// Gets/sets the generic Remedy form data object.
        /// </summary>
        /// <value>
        /// The entries.
        /// </value>
        [JsonProperty("entries")]
        public List<Entry> Entries { get; set; }

        /// <summary>
        /// Gets or sets information about pagination.
        /// </summary>
        /// <value>The pagination.</value>
        [JsonProperty("_links")]
        public Links Links { get; set; }
    }
}
