using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response to the <see cref="JiraOnlineApi.GetIssueFieldMetadataAsync"/> API
    /// </summary>
#endif
    public sealed class GetJqlFieldReferenceDataResponse
    {
        private List<JqlFieldMetadata> _fields;

        [JsonProperty("visibleFieldNames")]
        public List<JqlFieldMetadata> Fields
        {
            get { return _fields ?? (_fields = new List<JqlFieldMetadata>()); }
            set { _fields = value; }
        }
    }

    /// <summary>
    /// Field metadata retrieved from the JQL API
    /// </summary>
    public sealed class JqlFieldMetadata
    {
        private List<string> _operators;
        private List<string> _types;

        /// <summary>
        /// Custom field ID
        /// </summary>
        [JsonProperty("cfid")]
        public string CustomId
        {
            get;
            set;
        }

        [JsonProperty("displayName")]
        public string DisplayName
        {
            get;
            set;
        }

        [JsonProperty("operators")]
        public List<string> Operators
        {
            get { return _operators ?? (_operators = new List<string>()); }
            set { _operators = value; }
        }

        [JsonProperty("orderable")]
        public bool Orderable
        {
            get;
            set;
        }
        [JsonProperty("searchable")]
        public bool Searchable
        {
            get;
            set;
        }
        [JsonProperty("types")]
        public List<string> Types
        {
            get { return _types ?? (_types = new List<string>()); }
            set { _types = value; }
        }
        [JsonProperty("value")]
        public string Value
        {
            get;
            set;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
