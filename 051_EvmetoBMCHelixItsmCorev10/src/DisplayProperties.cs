/*
 * Maps a field's display label and visibility flag from JSON; visibility defaults to 1.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using Newtonsoft.Json;

    public sealed class DisplayProperties
    {
        [JsonProperty("LABEL")]
        public string Label { get; set; }

        [JsonProperty("VISIBLE")]
        public int Visible { get; set; } = 1;
    }
}
