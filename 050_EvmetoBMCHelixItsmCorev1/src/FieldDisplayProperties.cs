/*
 * Gives the label a field shows in one view; the view id lets the form keep only the labels of its
 * default view.
 */
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Evmeto.BMC.Helix.Itsm.Core.v1
{
    public sealed class FieldDisplayProperties
    {
        [JsonProperty("fieldId")]
        public int FieldId { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("vuiId")]
        public int ViewId { get; set; }
    }
}
