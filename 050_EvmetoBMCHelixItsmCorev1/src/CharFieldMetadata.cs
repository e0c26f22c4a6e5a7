/*
 * Holds the JSON-mapped details of a character field: its field id, the name of any attached menu,
 * the menu style and an optional length limit.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class CharFieldMetadata
    {
        [JsonProperty("fieldId")]
        public int FieldId { get; set; }

        [JsonProperty("charMenu")]
        public string MenuName { get; set; }

        [JsonProperty("menuStyle")]
        public CharMenuType? MenuType { get; set; }

        [JsonProperty("maxLength")]
        public int? MaxLength { get; set; }
    }
}
