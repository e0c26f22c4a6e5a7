using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents an installation file to attach to a Remedy record entry.
    /// </summary>
    public class AttachmentInfo
    {
        /// <summary>
        /// Gets/sets the installation file name.
        /// </summary>
        [JsonProperty("name")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets/sets the size in bytes of the installation file.
        /// </summary>
        [JsonProperty("sizeBytes")]
        public int SizeInBytes { get; set; }
    }
}
