/*
 * Holds a service record read from JSON: summary plus category id and name on top of the base id
 * and name.
 */
using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public sealed class Service: NamedResource
    {
        [JsonConstructor]
        public Service(int id, string name): base(id, name)
        {
            
        }

        [JsonPropertyName("summary")]
        [SmartOutput]
        public string Summary { get; set; }
        
        /// <summary>
        /// Nullable, so an absent or null service_category_id stays null instead of becoming 0.
        /// </summary>
        [JsonPropertyName("service_category_id")]
        [SmartOutput]
        public int? CategoryId { get; set; }
        
        [JsonPropertyName("service_category_name")]
        [SmartOutput]
        public string CategoryName { get; set; }
    }
}
