using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Metadata for a field on an update request
    /// </summary>
#endif
    public class InputFieldMetadata
    {
        private FieldSchema _schema;
        private List<string> _operations;
        private List<AllowedValue> _allowedValues;

        /// <summary>
        /// Allowed values, present when type is a select
        /// </summary>
        [JsonProperty("allowedValues")]
        public List<AllowedValue> AllowedValues
        {
            get { return _allowedValues ?? (_allowedValues = new List<AllowedValue>()); }
            set { _allowedValues = value; }
        }

        /// <summary>
        /// Key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// List of operations the field supports
        /// </summary>
        [JsonProperty("operations")]
        public List<string> Operations
        {
            get { return _operations ?? (_operations = new List<string>()); }
            set { _operations = value; }
        }

        /// <summary>
        /// Required
        /// </summary>
        [JsonProperty("required")]
        public bool Required { get; set; }

        /// <summary>
        /// If <c>True</c>, the field will have a default value set by Jira, in which case it can be omitted
        /// </summary>
        [JsonProperty("hasDefaultValue")]
        public bool HasDefaultValue { get; set; }

        /// <summary>
        /// The JSON schema for the field
        /// </summary>
        [JsonProperty("schema")]
        public FieldSchema Schema
        {
            get { return _schema ?? (_schema = new FieldSchema()); }
            set { _schema = value; }
        }
    }
}
