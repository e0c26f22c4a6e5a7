using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// An agent as the web API returns it, with every property marked [SmartOutput]. The JSON keys
    /// differ from the C# names: "sms" fills PhoneNumber and "ad" fills Username. Renaming a
    /// property does no harm, but editing a JsonPropertyName breaks the mapping. A missing boolean
    /// reads false, and a missing linemanager stays null rather than 0.
    /// </summary>
    [Serializable]
    public sealed class Agent: NamedResource
    {
        /// <summary>
        /// System.Text.Json builds the agent through this constructor from id and name, then sets
        /// every other property through its setter.
        /// </summary>
        [JsonConstructor]
        public Agent(int id, string name): base(id, name)
        {
            
        }

        /// <summary>
        /// Whether the agent has permission to approve invoices
        /// </summary>
        [JsonPropertyName("can_approve_invoice")]
        [SmartOutput]
        public bool CanApproveInvoice { get; set; }

        /// <summary>
        /// Email Address
        /// </summary>
        [JsonPropertyName("email")]
        [SmartOutput]
        public string Email { get; set; }
        
        /// <summary>
        /// Extension Number
        /// </summary>
        [JsonPropertyName("extensionnumber")]
        [SmartOutput]
        public string Extension { get; set; }

        /// <summary>
        /// First Name
        /// </summary>
        [JsonPropertyName("firstname")]
        [SmartOutput]
        public string FirstName { get; set; }

        /// <summary>
        /// Auto-generated or manually assigned. Must be unique on all agents from all agent authorisation types.
        /// When updating a child agent use the ID or the child agent
        /// </summary>
        [JsonPropertyName("initials")]
        [SmartOutput]
        public string Initials { get; set; }

        /// <summary>
        /// Whether the agent is enabled or disabled
        /// </summary>
        [JsonPropertyName("isdisabled")]
        [SmartOutput]
        public bool IsDisabled { get; set; }
        
        /// <summary>
        /// Is the job title
        /// </summary>
        [JsonPropertyName("jobtitle")]
        [SmartOutput]
        public string JobTitle { get; set; }
        
        /// <summary>
        /// Last Name
        /// </summary>
        [JsonPropertyName("surname")]
        [SmartOutput]
        public string LastName { get; set; }
        
        /// <summary>
        /// ID of the agent's manager
        /// </summary>
        [JsonPropertyName("linemanager")]
        [SmartOutput]
        public int? LineManager { get; set; }
        
        /// <summary>
        /// Mobile Number
        /// </summary>
        [JsonPropertyName("sms")]
        [SmartOutput]
        public string PhoneNumber { get; set; }
        
        /// <summary>
        /// Teams
        /// </summary>
        [JsonPropertyName("teams")]
        [SmartOutput]
        public List<AgentTeam> Teams { get; set; }
        
        /// <summary>
        /// Active Directory Username
        /// </summary>
        [JsonPropertyName("ad")]
        [SmartOutput]
        public string Username { get; set; }
    }
}
