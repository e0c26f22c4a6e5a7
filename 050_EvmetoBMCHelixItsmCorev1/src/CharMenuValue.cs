/*
 * One entry of a character menu, tying a value and its display label to the menu id; it prints as
 * the value, not the label.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class CharMenuValue
    {
        [JsonProperty("charMenuId")]
        public int MenuId { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        public override string ToString()
        {
            return Value;
        }
    }
}
