using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// A child value.
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class AllowedValueChildValue
    {
        /// <summary>
        /// Allowed value ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{Value} ({Id})";
        }
    }

#if INTERNALAPI
    /// <summary>
    /// Model representing an allowed value for a field
    /// </summary>
#endif
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class AllowedValue
    {
        private List<AllowedValue> _children;

        /// <summary>
        /// Child values, present for cascading selects
        /// </summary>
        [JsonProperty("children")]
        public List<AllowedValue> Children
        {
            get { return _children ?? (_children = new List<AllowedValue>()); }
            set { _children = value; }
        }

        /// <summary>
        /// Allowed value ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; } = string.Empty;

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; } = string.Empty;

        /// <inheritdoc/>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                return $"{Name} ({Id})";
            }
            return $"{Value} ({Id})";
        }
    }
}
