/*
 * Maps one field entry usable in queries from JSON: its value, its custom field id taken from
 * "cfid", its display name and the operators allowed on it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Reference data about a field usable in queries.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class FieldReferenceData
    {
        private List<string> _operators;

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("cfid")]
        public string CustomFieldId { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("operators")]
        public List<string> Operators
        {
            // Created lazily so Operators is never null, even when the JSON omits "operators" or
            // the setter was given null.
            get { return _operators ?? (_operators = new List<string>()); }
            set { _operators = value; }
        }
    }
}
