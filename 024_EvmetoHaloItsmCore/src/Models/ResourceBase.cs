/*
 * Base model holding the numeric id read from the JSON "id" key, which is marked orderable for
 * output discovery.
 */
using System;
using Evmeto.HaloItsm.Core.Discovery;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public class ResourceBase
    {
        [JsonConstructor]
        public ResourceBase(int id)
        {
            Id = id;
        }

        [SmartOutput(IsOrderable = true)]
        [JsonPropertyName("id")]
        public int Id { get; set; }

        public override string ToString() => Id.ToString();
    }
}
