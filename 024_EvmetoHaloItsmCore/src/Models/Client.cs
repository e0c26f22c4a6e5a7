/*
 * Holds a client record read from JSON, adding account, inactive, VIP and top-level fields to the
 * base id and name; JsonConstructor lets deserialization go through the constructor.
 */
using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    [Serializable]
    public sealed class Client: NamedResource
    {
        [JsonConstructor]
        public Client(int id, string name): base(id, name)
        {
            
        }

        [JsonPropertyName("is_account")]
        [SmartOutput]
        public bool IsAccount { get; set; }

        [JsonPropertyName("inactive")]
        [SmartOutput]
        public bool IsInactive { get; set; }

        [JsonPropertyName("is_vip")]
        [SmartOutput]
        public bool IsVip { get; set; }

        /// <summary>
        /// Plain int, so a missing toplevel_id deserializes as 0 rather than null.
        /// </summary>
        [JsonPropertyName("toplevel_id")]
        [SmartOutput]
        public int TopLevelId { get; set; }
        
        [JsonPropertyName("toplevel_name")]
        [SmartOutput(IsOrderable = true)]
        public string TopLevelName { get; set; }
    }
}
