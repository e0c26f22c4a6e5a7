using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// A ticket category; its name is the category path the API sends as "value".
    /// </summary>
    [Serializable]
    public sealed class Category : ResourceBase, IReferenceValue
    {
        [JsonConstructor]
        public Category(int id) : base(id)
        {
        }

        [SmartOutput(IsOrderable = true)]
        [JsonPropertyName("value")]
        public string Name { get; set; }

        [SmartOutput]
        [JsonPropertyName("type_id")]
        public int TypeId { get; set; }

        public override string ToString() => $"{Name} ({Id})";
    }
}
