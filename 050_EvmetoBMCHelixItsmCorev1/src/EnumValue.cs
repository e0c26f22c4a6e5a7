/*
 * Maps one choice of a selection field, tying its numeric enum id and text to the field id.
 * Deserialization goes through the constructor, and FieldId has no setter, so it stays fixed after
 * creation.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class EnumValue
    {
        [JsonConstructor]
        public EnumValue(int fieldId, int enumId, string value)
        {
            FieldId = fieldId;
            EnumId = enumId;
            Value = value;
        }

        [JsonProperty("fieldId")]
        public int FieldId { get; }

        [JsonProperty("enumId")]
        public int EnumId { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        public override string ToString()
        {
            // For example, value "Open" with enum id 0 prints as "Open (0)".
            return $"{Value} ({EnumId})";
        }
    }
}
