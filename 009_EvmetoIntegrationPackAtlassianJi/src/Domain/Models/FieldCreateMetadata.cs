using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Metadata about issue field.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class FieldCreateMetadata
    {
        /// <summary>
        /// The list and schema members are created on first read, so callers never see null.
        /// </summary>
        private FieldSchema _schema;
        private List<string> _operations;
        private List<AllowedValue> _allowedValues;

        [JsonProperty("allowedValues")]
        public List<AllowedValue> AllowedValues
        {
            get { return _allowedValues ?? (_allowedValues = new List<AllowedValue>()); }
            set { _allowedValues = value; }
        }

        /// <summary>
        /// Gets the key of the field, for example, customfield_10000.
        /// </summary>
        [JsonProperty("fieldId")]
        public string FieldId { get; set; }

        /// <summary>
        /// Prefers "key" and falls back to "fieldId" when the key is null or empty.
        /// </summary>
        public string FieldIdOrKey
        {
            get { return string.IsNullOrEmpty(Key) ? FieldId : Key; }
        }

        /// <summary>
        /// Determine if the field has default value.
        /// </summary>
        [JsonProperty("hasDefaultValue")]
        public bool HasDefaultValue { get; set; }

        /// <summary>
        /// Gets the key of the field.
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }


        /// <summary>
        /// Gets the name of the field.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }


        /// <summary>
        /// Gets the operations that can be performed on the issue.
        /// </summary>
        [JsonProperty("operations")]
        public List<string> Operations
        {
            get { return _operations ?? (_operations = new List<string>()); }
            set { _operations = value; }
        }

        /// <summary>
        /// Is the field required.
        /// </summary>
        [JsonProperty("required")]
        public bool Required { get; set; }

        /// <summary>
        /// Gets the data type of the field.
        /// </summary>
        [JsonProperty("schema")]
        public FieldSchema Schema
        {
            get { return _schema ?? (_schema = new FieldSchema()); }
            set { _schema = value; }
        }

        public override string ToString()
        {
            // For example "Team customfield_10000".
            return $"{Name} {FieldId}";
        }
    }
}
