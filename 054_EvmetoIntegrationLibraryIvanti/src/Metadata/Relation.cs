/*
 * Describes one relationship of a business object as read from JSON: its names, the related object
 * type, and whether links may be created, read or deleted. Those three flags default to true when
 * the payload omits them.
 */
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class Relation
    {
        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        [JsonProperty("RelatedBusinessObjectIdDisplayName")]
        public string RelatedBusinessObjectIdDisplayName { get; set; }

        [JsonProperty("RelatedBusinessObject")]
        public string RelatedBusinessObject { get; set; }

        [JsonProperty("CanCreate")]
        public bool CanCreate { get; set; } = true;

        [JsonProperty("CanGet")]
        public bool CanGet { get; set; } = true;

        [JsonProperty("CanDelete")]
        public bool CanDelete { get; set; } = true;
    }
}
