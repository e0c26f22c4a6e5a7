/*
 * Carries one entry of an expanded character menu: its label, its value and a type string from
 * JSON.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using Newtonsoft.Json;

    public sealed class CharacterMenuItem
    {
        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("type")]
        public string MenuItemType { get; set; }
    }
}
