using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Response for the API <see cref="JiraOnlineApi.GetIssueAsync(string, bool, bool)"/>
    /// </summary>
#endif
    public sealed class IssueFieldsResponse
    {
        private Dictionary<string, object> _fields;
        private List<IssueAttachment> _attachments;

        /// <summary>
        /// List of attachments
        /// </summary>
        [JsonProperty("attachment")]
        public List<IssueAttachment> Attachments
        {
            get { return _attachments ?? (_attachments = new List<IssueAttachment>()); }
            set { _attachments = value; }
        }

        /// <summary>
        /// Fields
        /// </summary>
        [JsonExtensionData]
        public Dictionary<string, object> AdditionalFields
        {
            get { return _fields ?? (_fields = new Dictionary<string, object>()); }
            set { _fields = value; }
        }
    }

    /// <summary>
    /// Response to the <see cref="JiraOnlineApi.GetIssueAsync(string,bool,bool)"/> API
    /// </summary>
    [JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public sealed class IssueResponse
    {
        private IssueFieldsResponse _fields;

        /// <summary>
        /// Issue ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Issue key
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// Fields
        /// </summary>
        [JsonProperty("fields")]
        public IssueFieldsResponse Fields
        {
            get { return _fields ?? (_fields = new IssueFieldsResponse()); }
            set { _fields = value; }
        }
    }
}
