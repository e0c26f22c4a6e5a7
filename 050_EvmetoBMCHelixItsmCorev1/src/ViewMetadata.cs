using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    /// <summary>
    /// Represents a BMC Remedy view. View definitions are read from BMC Remedy as <see cref="ViewMetadata"/>.
    /// </summary>
    public sealed class ViewMetadata
    {
        /// <summary>
        /// The ID of the form to which this view belongs
        /// </summary>
        [JsonProperty("schemaId")]
        public int SchemaId { get; set; }

        /// <summary>
        /// ID of this view
        /// </summary>
        [JsonProperty("vuiId")]
        public int ViewId { get; set; }

        /// <summary>
        /// Name of the view
        /// </summary>
        [JsonProperty("vuiName")]
        public string ViewName { get; set; } = null!;
    }
}
