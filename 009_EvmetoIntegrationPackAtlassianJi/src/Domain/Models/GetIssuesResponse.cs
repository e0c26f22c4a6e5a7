using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{
    /// <summary>
    /// Class to handle getting issues search response.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class GetIssuesResponse
    {
        /// <summary>
        /// All three collections are created on first read, so an absent JSON member reads as
        /// empty.
        /// </summary>
        private List<IssueResponse> _issues;
        private Dictionary<string, string> _names;
        private Dictionary<string, FieldSchema> _schema;

        /// <summary>
        /// Token-paged: the next request passes NextPageToken until IsLast is true.
        /// </summary>
        [JsonProperty("isLast")]
        public bool IsLast { get; set; }

        [JsonProperty("nextPageToken")]
        public string NextPageToken { get; set; }

        /// <summary>
        /// Gets or sets a list of issues.
        /// </summary>
        [JsonProperty("issues")]
        public List<IssueResponse> Issues
        {
            get { return _issues ?? (_issues = new List<IssueResponse>()); }
            set { _issues = value; }
        }

        /// <summary>
        /// Gets or sets a names returned.
        /// </summary>
        [JsonProperty("names")]
        public Dictionary<string, string> Names
        {
            // Keyed by field id, with the display name as the value.
            get
            {
                return _names ?? (_names = new Dictionary<string, string>());
            }
            set
            {
                _names = value;
            }
        }

        /// <summary>
        /// Gets or sets schema returned.
        /// </summary>
        [JsonProperty("schema")]
        public Dictionary<string, FieldSchema> Schema
        {
            // Keyed by the same field ids as Names.
            get { return _schema ?? (_schema = new Dictionary<string, FieldSchema>()); }
            set { _schema = value; }
        }
    }
}
