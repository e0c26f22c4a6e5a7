/*
 * Holds one allowed value of an issue field as read from JSON, with id, key, name and value
 * strings plus a list of child values; opt-in serialization maps only the JsonProperty members.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// A value allowed for an issue field.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AllowedValue
    {
        private List<AllowedValueChildValue> _children;

        [JsonProperty("children")]
        public List<AllowedValueChildValue> Children
        {
            // The list is created on first read, so Children is never null even when the JSON
            // lacks "children" or the setter was given null.
            get { return _children ?? (_children = new List<AllowedValueChildValue>()); }
            set { _children = value; }
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
