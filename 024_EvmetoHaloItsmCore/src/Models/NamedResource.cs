/*
 * Resource model adding a name to the inherited id, bound from the JSON keys "id" and "name"
 * through its constructor.
 */
using System;
using Evmeto.HaloItsm.Core.Discovery;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public class NamedResource : ResourceBase, IReferenceValue
    {
        [SmartOutput]
        [JsonConstructor]
        public NamedResource(int id, string name) : base(id)
        {
            Name = name;
        }

        [SmartOutput(IsOrderable = true)]
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// For example, Name "Desk" with Id 7 gives "Desk (7)".
        /// </summary>
        public override string ToString() => $"{Name} ({Id})";
    }
}
