using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// A ticket category: its value (the category path) and the category list (1 to 4) it is in.
    /// </summary>
    [Serializable]
    public sealed class Category : ResourceBase
    {
        [JsonConstructor]
        public Category(int id) : base(id)
        {
        }

        [SmartOutput(IsOrderable = true)]
        [JsonPropertyName("value")]
        public string Value { get; set; }

        [SmartOutput]
        [JsonPropertyName("type_id")]
        public int TypeId { get; set; }

        public override string ToString() => $"{Value} ({Id})";
    }
}
