using Newtonsoft.Json;

namespace Evmeto.Slack.Client.Data
{
    /// <summary>
    /// Icon URLs of a team or a bot, by size in pixels.
    /// </summary>
    public sealed class IconsDto
    {
        /// <summary>
        /// The number in each key is the pixel size. Sizes missing from the payload stay null, so
        /// callers must pick from those present.
        /// </summary>
        [JsonProperty("image_34")]
        public string Image34 { get; set; }

        [JsonProperty("image_36")]
        public string Image36 { get; set; }

        [JsonProperty("image_44")]
        public string Image44 { get; set; }

        [JsonProperty("image_48")]
        public string Image48 { get; set; }

        [JsonProperty("image_68")]
        public string Image68 { get; set; }

        [JsonProperty("image_72")]
        public string Image72 { get; set; }

        [JsonProperty("image_88")]
        public string Image88 { get; set; }

        [JsonProperty("image_102")]
        public string Image102 { get; set; }

        [JsonProperty("image_132")]
        public string Image132 { get; set; }
    }
}
