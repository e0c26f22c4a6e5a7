using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// A field in Jira
    /// </summary>
#endif
    public sealed class IssueField
    {
        private FieldSchema _schema;
        private List<string> _clauseNames;

        /// <summary>
        /// Names that can be used to search for this field.
        /// </summary>
        [JsonProperty("clauseNames")]
        public List<string> ClauseNames
        {
            get { return _clauseNames ?? (_clauseNames = new List<string>()); }
            set { _clauseNames = value; }
        }

        /// <summary>
        /// Custom field
        /// </summary>
        [JsonProperty("custom")]
        public bool Custom { get; set; }

        /// <summary>
        /// Field ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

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
        /// Navigable
        /// </summary>
        [JsonProperty("navigable")]
        public bool Navigable { get; set; }

        /// <summary>
        /// The list of operations that can be performed on the field. These operations are:
        /// set, add, and remove for multi-value, string fields; and
        /// set for single value and number fields.
        /// <br/>
        /// Use the style operation with the labels field to update the labels’ font and size.
        /// </summary>
        public List<string> Operations { get; set; }

        /// <summary>
        /// Orderable
        /// </summary>
        [JsonProperty("orderable")]
        public bool Orderable { get; set; }

        /// <summary>
        /// Schema
        /// </summary>
        [JsonProperty("schema")]
        public FieldSchema Schema
        {
            get { return _schema ?? (_schema = new FieldSchema()); }
            set { _schema = value; }
        }

        /// <summary>
        /// Searchable
        /// </summary>
        [JsonProperty("searchable")]
        public bool Searchable { get; set; }

        /// <summary>
        /// Check if the field is supported for the output task
        /// </summary>
        /// <returns></returns>
        public bool IsOutputSupported()
        {
            if (Id == "issuekey") return false;
            if (!Navigable) return false;
            if (Schema == null) return false;

            return true;
        }
    }
}
