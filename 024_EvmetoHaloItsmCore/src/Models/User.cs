using System;
using System.Text.Json.Serialization;
using Evmeto.HaloItsm.Core.Discovery;

namespace Evmeto.HaloItsm.Core.Models
{
    /// <summary>
    /// An end user as the web API returns it.
    /// </summary>
    [Serializable]
    public sealed class User : NamedResource
    {
        /// <summary>
        /// System.Text.Json builds the object through this constructor, matching the id and name
        /// keys to its parameters by name. The other properties are filled through their setters
        /// afterwards.
        /// </summary>
        [JsonConstructor]
        public User(int id, string name) : base(id, name)
        {
        }

        [JsonPropertyName("firstname")]
        [SmartOutput]
        public string FirstName { get; set; }

        [JsonPropertyName("surname")]
        [SmartOutput(IsOrderable = true)]
        public string LastName { get; set; }

        [JsonPropertyName("emailaddress")]
        [SmartOutput(IsOrderable = true)]
        public string Email { get; set; }

        /// <summary>
        /// This is nullable, so a missing or null key stays null rather than becoming 0. SiteId and
        /// DepartmentId behave the same way.
        /// </summary>
        [JsonPropertyName("client_id")]
        [SmartOutput]
        public int? ClientId { get; set; }

        [JsonPropertyName("client_name")]
        [SmartOutput(IsOrderable = true)]
        public string ClientName { get; set; }

        [JsonPropertyName("site_id")]
        [SmartOutput]
        public int? SiteId { get; set; }

        [JsonPropertyName("site_name")]
        [SmartOutput(IsOrderable = true)]
        public string SiteName { get; set; }

        [JsonPropertyName("department_id")]
        [SmartOutput]
        public int? DepartmentId { get; set; }

        [JsonPropertyName("phonenumber")]
        [SmartOutput]
        public string PhoneNumber { get; set; }

        [JsonPropertyName("inactive")]
        [SmartOutput]
        public bool IsInactive { get; set; }
    }
}
